using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualObject;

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

        /// <summary>
        /// Whether the element holds nested elements (a group): then the element as such and its nested ones.
        /// </summary>
        internal static bool IsNestedElement(IVisualElem elem, out IVisualElem5 nestedElementsElem, out IVisualElem[] nestedElements)
        {
            nestedElementsElem = elem as IVisualElem5;
            nestedElements = nestedElementsElem?.NestedElements;
            return nestedElements != null;
        }

        /// <summary>
        /// Gives each element of the visualization (nested ones included) whose id is negative or already taken
        /// by an element before it a new one above all ids; true: an id was changed.
        /// </summary>
        internal static bool MakeUniqueIds(IVisualObject visualObject)
        {
            if (visualObject?.VisualElemList == null)
                return false;
            List<IVisualElem6> elements = new List<IVisualElem6>();
            CollectElementsWithId(visualObject.VisualElemList, elements);
            int nNextId = elements.Count == 0 ? 0 : Math.Max(0, elements.Max(e => e.Id) + 1);
            HashSet<int> ids = new HashSet<int>();
            bool bChanged = false;
            foreach (IVisualElem6 elem in elements)
            {
                if (elem.Id < 0 || !ids.Add(elem.Id))
                {
                    elem.Id = nNextId++;
                    ids.Add(elem.Id);
                    bChanged = true;
                }
            }
            return bChanged;
        }

        private static void CollectElementsWithId(IEnumerable<IVisualElem> elements, List<IVisualElem6> result)
        {
            foreach (IVisualElem elem in elements)
            {
                if (elem is IVisualElem6 elem6)
                    result.Add(elem6);
                if (IsNestedElement(elem, out IVisualElem5 _, out IVisualElem[] nested))
                    CollectElementsWithId(nested, result);
            }
        }

        /// <summary>The hotkeys of the element with the id (copies of them, where asked: the clipboard's).</summary>
        internal static List<IHotkeyInput> GetHotkeysForElement(IHotkeysConfiguration configuration, int nElementId, bool bCopies)
        {
            return configuration.ConfiguredHotkeys.Where(hotkey => hotkey.ElementId == nElementId)
                .Select(hotkey => bCopies && hotkey is ICloneable cloneable ? (IHotkeyInput)cloneable.Clone() : hotkey).ToList();
        }
    }
}
