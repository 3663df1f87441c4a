// Stand-in for the host platform: shows a cell of SeveralCheckedStates (or bool) as a check box.
using System.Drawing;

namespace _3S.ElreVia.Controls.Controls
{
    public class SeveralCheckedStatesTreeTableViewRenderer : ITreeTableViewRenderer
    {
        public virtual void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            g.DrawString(GetText(node, nColumnIndex), SystemFonts.DefaultFont, Brushes.Black, PointF.Empty);
        }

        public virtual string GetText(TreeTableViewNode node, int nColumnIndex)
        {
            object value = node.View.GetModelNode(node)?.GetValue(nColumnIndex);
            if (value is SeveralCheckedStates state)
                return state == SeveralCheckedStates.Enabled || state == SeveralCheckedStates.Enabled_ReadOnly ? "[x]" : "[ ]";
            return string.Empty;
        }

        public virtual Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g) => node.GetBounds(nColumnIndex, CellBoundsPortion.Edit);

        public virtual int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g) => 16;

        public virtual string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex) => GetText(node, nColumnIndex);
    }
}

