// Stand-in for the host platform: shows a cell's value as text.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace _3S.ElreVia.Controls.Controls
{
    public class LabelTreeTableViewRenderer : ITreeTableViewRenderer
    {
        private readonly bool _bPathEllipses;

        public LabelTreeTableViewRenderer(bool bPathEllipses)
        {
            _bPathEllipses = bPathEllipses;
        }

        /// <summary>Text laid out from the left, centred vertically.</summary>
        protected static readonly StringFormat _leftFormat = new StringFormat(StringFormatFlags.NoWrap) { Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center };

        public static ITreeTableViewRenderer NormalString { get; } = new LabelTreeTableViewRenderer(false);

        protected virtual FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex) => FontStyle.Regular;

        public virtual void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            using (var font = new Font(SystemFonts.DefaultFont, GetFontStyle(node, nColumnIndex)))
                g.DrawString(GetText(node, nColumnIndex), font, Brushes.Black, PointF.Empty);
        }

        public virtual string GetText(TreeTableViewNode node, int nColumnIndex) => ConvertToString(node.CellValues[nColumnIndex]);

        protected virtual string ConvertToString(object value) => Convert.ToString(value);

        /// <summary>How the cell's text is laid out: by the column's alignment.</summary>
        protected StringFormat GetStringFormat(TreeTableView view, int nColumnIndex)
        {
            var format = new StringFormat(StringFormatFlags.NoWrap) { LineAlignment = StringAlignment.Center };
            HorizontalAlignment alignment = view.Model?.GetColumnAlignment(nColumnIndex) ?? HorizontalAlignment.Left;
            format.Alignment = alignment == HorizontalAlignment.Right ? StringAlignment.Far : alignment == HorizontalAlignment.Center ? StringAlignment.Center : StringAlignment.Near;
            if (_bPathEllipses)
                format.Trimming = StringTrimming.EllipsisPath;
            return format;
        }

        /// <summary>The width the cell's text needs.</summary>
        public virtual int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
            => (int)Math.Ceiling(g.MeasureString(GetStringForPreferredWidth(node, nColumnIndex) ?? string.Empty, SystemFonts.DefaultFont).Width);

        public virtual Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g) => node.GetBounds(nColumnIndex, CellBoundsPortion.Edit);

        public virtual string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex) => GetText(node, nColumnIndex);

        protected virtual string GetStringForPreferredWidth(TreeTableViewNode node, int nColumnIndex) => GetText(node, nColumnIndex);

        /// <summary>The brush of the cell's text; the caller disposes it.</summary>
        protected virtual Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex) => new SolidBrush(SystemColors.WindowText);

        /// <summary>The brush of the cell's background; the caller disposes it.</summary>
        protected virtual Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex) => new SolidBrush(node.Selected ? SystemColors.Highlight : SystemColors.Window);
    }
}
