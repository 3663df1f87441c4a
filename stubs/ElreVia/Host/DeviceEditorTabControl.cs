// Stand-in for the host platform: the device editor's tabs: on the left, one a page, each drawn with
// a marker bar beside its text (the selected tab's marker filled); the marker's width, the text's
// margin and the tabs' size are the control's own settings.
using System.Drawing;
using System.Windows.Forms;

namespace _3S.ElreVia.Host
{
    public class DeviceEditorTabControl : TabControl
    {
        private int _markerWidth = 6;

        private int _textMargin = 10;

        public DeviceEditorTabControl()
        {
            Alignment = TabAlignment.Left;
            SizeMode = TabSizeMode.Fixed;
            ItemSize = new Size(80, 180);
            DrawMode = TabDrawMode.OwnerDrawFixed;
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            Rectangle bounds = GetTabRect(e.Index);
            e.Graphics.FillRectangle(SystemBrushes.Control, bounds);
            var marker = new Rectangle(bounds.Left, bounds.Top, _markerWidth, bounds.Height);
            if (e.Index == SelectedIndex)
                e.Graphics.FillRectangle(SystemBrushes.Highlight, marker);
            else
                e.Graphics.DrawRectangle(SystemPens.ControlDark, marker);
            var text = new Rectangle(marker.Right + _textMargin, bounds.Top, bounds.Width - _markerWidth - _textMargin, bounds.Height);
            TextRenderer.DrawText(e.Graphics, TabPages[e.Index].Text, Font, text, ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
        }
    }
}
