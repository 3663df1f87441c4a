// Stand-in for the host platform: shows a cell of the second property view as text.
using System;
using System.ComponentModel;
using System.Drawing;

namespace _3S.ElreVia.PropertyView2
{
    public class LabelTreeTableViewRenderer : ITreeTableViewRenderer
    {
        /// <summary>Text laid out from the left, centred vertically.</summary>
        protected static readonly StringFormat _leftFormat = new StringFormat(StringFormatFlags.NoWrap) { Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Center };

        private readonly bool _bPathEllipses;

        public LabelTreeTableViewRenderer(bool bPathEllipses)
        {
            _bPathEllipses = bPathEllipses;
        }

        public virtual void DrawCell(ITreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            using (Brush brush = new SolidBrush(node.View.ForeColor))
                g.DrawString(GetStringRepresentation(node, nColumnIndex), node.View.Font, brush, node.GetBounds(nColumnIndex, CellBoundsPortion.Text), _leftFormat);
        }

        public virtual Rectangle GetEditableArea(ITreeTableViewNode node, int nColumnIndex, Graphics g) => node.GetBounds(nColumnIndex, CellBoundsPortion.ValueRectangle);

        public virtual int GetPreferredWidth(ITreeTableViewNode node, int nColumnIndex, Graphics g)
            => (int)Math.Ceiling(g.MeasureString(GetStringRepresentation(node, nColumnIndex) ?? string.Empty, node.View.Font).Width);

        public virtual string GetStringRepresentation(ITreeTableViewNode node, int nColumnIndex) => ConvertToString(node.CellValues[nColumnIndex]);

        /// <summary>How the cell's text is laid out: by the column's alignment.</summary>
        protected StringFormat GetStringFormat(ITreeTableView view, int nColumnIndex)
        {
            var format = new StringFormat(_leftFormat);
            if (nColumnIndex < view.Columns2.Count && view.Columns2[nColumnIndex].TextAlign != System.Windows.Forms.HorizontalAlignment.Left)
                format.Alignment = view.Columns2[nColumnIndex].TextAlign == System.Windows.Forms.HorizontalAlignment.Right ? StringAlignment.Far : StringAlignment.Center;
            if (_bPathEllipses)
                format.Trimming = StringTrimming.EllipsisPath;
            return format;
        }

        protected virtual FontStyle GetFontStyle(ITreeTableViewNode node, int nColumnIndex) => FontStyle.Regular;

        /// <summary>The brush of the cell's text; the caller disposes it.</summary>
        protected virtual Brush GetForeColorBrush(ITreeTableViewNode node, int nColumnIndex) => new SolidBrush(node.View.ForeColor);

        /// <summary>The brush of the cell's background; the caller disposes it.</summary>
        protected virtual Brush GetBackColorBrush(ITreeTableViewNode node, int nColumnIndex) => new SolidBrush(node.View.BackColor);

        /// <summary>The value as its type converter gives it as text.</summary>
        protected virtual string ConvertToString(object value)
        {
            if (value == null)
                return string.Empty;
            TypeConverter converter = TypeDescriptor.GetConverter(value);
            return converter.CanConvertTo(typeof(string)) ? converter.ConvertToString(value) : value.ToString();
        }
    }
}
