// Stand-in for the host platform: shows a bool cell as a check box.
using System.Drawing;
using System.Windows.Forms;

namespace _3S.ElreVia.Controls.Controls
{
    public class CheckBoxTreeTableViewRenderer : ITreeTableViewRenderer
    {
        public virtual void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            bool bChecked = node.CellValues[nColumnIndex] is bool b && b;
            ControlPaint.DrawCheckBox(g, new Rectangle(0, 0, 13, 13), bChecked ? ButtonState.Checked : ButtonState.Normal);
        }

        public virtual string GetText(TreeTableViewNode node, int nColumnIndex)
            => node.CellValues[nColumnIndex] is bool b ? (b ? "[x]" : "[ ]") : string.Empty;

        public virtual Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g) => node.GetBounds(nColumnIndex, CellBoundsPortion.Edit);

        public virtual int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g) => 16;

        public virtual string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex) => GetText(node, nColumnIndex);
    }
}

