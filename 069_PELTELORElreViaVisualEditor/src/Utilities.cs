using System;
using System.Drawing;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// Helpers of the editor's files (written from their callers: the property view's font and
    /// constant-with-expression cells).
    /// </summary>
    internal static partial class Utilities
    {
        /// <summary>A size in pixels (96 per inch) in points.</summary>
        internal static float FontSizePx2Pt(float fPixels) => fPixels * 72f / 96f;

        /// <summary>The font converter's text of a font, its size rounded to whole points ("Arial, 10.5pt" gives "Arial, 11pt").</summary>
        internal static string AdaptFontSize(string stFont)
        {
            if (stFont == null)
                return null;
            int nComma = stFont.LastIndexOf(',');
            if (nComma < 0 || !stFont.EndsWith("pt"))
                return stFont;
            string stSize = stFont.Substring(nComma + 1, stFont.Length - nComma - 3).Trim();
            return double.TryParse(stSize, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.CurrentCulture, out double dSize)
                ? stFont.Substring(0, nComma + 1) + " " + Math.Round(dSize, 0) + "pt"
                : stFont;
        }

        /// <summary>The font, or a smaller one of the name when the font is higher than the rectangle.</summary>
        internal static Font LimitFontHeightToRectangle(string stName, Font font, Graphics g, Rectangle bounds)
        {
            float fHeight = font.GetHeight(g);
            if (bounds.Height <= 0 || fHeight <= bounds.Height)
                return font;
            return new Font(stName, font.Size * bounds.Height / fHeight, font.Style, font.Unit);
        }

        /// <summary>
        /// The values a row's cells show while a constant-with-expression property is drawn or edited: for a cell that
        /// holds such a value, its constant (its expression, where the property is edited as an expression and has one);
        /// null (the cell's own value) for the others.
        /// </summary>
        internal static object[] GetReplacementValues(TreeTableViewNode node, ConstantWithOptionalExpressionType type)
            => GetReplacementValues(node.View.Model?.ColumnCount ?? 0, i => node.View.GetModelNode(node).GetValue(i), type);

        /// <summary>The same for a row of the second property view.</summary>
        internal static object[] GetReplacementValues(_3S.ElreVia.PropertyView2.ITreeTableViewNode node, ConstantWithOptionalExpressionType type)
            => GetReplacementValues(node.View.Columns2.Count, i => node.View.GetModelNode(node)?.GetValue(i), type);

        private static object[] GetReplacementValues(int nColumns, Func<int, object> getValue, ConstantWithOptionalExpressionType type)
        {
            object[] values = new object[nColumns];
            for (int i = 0; i < nColumns; i++)
            {
                if (getValue(i) is IConstantWithOptionalExpression value)
                    values[i] = type == ConstantWithOptionalExpressionType.Expression && !string.IsNullOrEmpty(value.Expression)
                        ? value.Expression : value.Constant;
            }
            return values;
        }
    }
}
