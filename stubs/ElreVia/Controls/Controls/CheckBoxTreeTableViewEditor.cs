// Stand-in for the host platform: toggles a bool cell.
using System.Windows.Forms;

namespace _3S.ElreVia.Controls.Controls
{
    public class CheckBoxTreeTableViewEditor : ITreeTableViewEditor
    {
        public static ITreeTableViewEditor CheckBox { get; } = new CheckBoxTreeTableViewEditor();

        public virtual Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            bEditComplete = true;
            return new CheckBox { Checked = !(node.CellValues[nColumnIndex] is bool b && b) };
        }

        public virtual object AcceptEdit(TreeTableViewNode node, Control control) => ((CheckBox)control).Checked;

        public virtual bool OneClickEdit(TreeTableViewNode node, int nColumnIndex) => true;
    }
}
