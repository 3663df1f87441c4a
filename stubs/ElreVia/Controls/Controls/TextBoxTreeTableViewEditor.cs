// Stand-in for the host platform: edits a cell in a text box.
using System;
using System.Windows.Forms;

namespace _3S.ElreVia.Controls.Controls
{
    public class TextBoxTreeTableViewEditor : ITreeTableViewEditor
    {
        public static readonly TextBoxTreeTableViewEditor TextBox = new TextBoxTreeTableViewEditor();

        public virtual Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            return new TextBox { Text = Convert.ToString(node.CellValues[nColumnIndex]) };
        }

        public virtual object AcceptEdit(TreeTableViewNode node, Control control) => control.Text;

        public virtual bool OneClickEdit(TreeTableViewNode node, int nColumnIndex) => false;
    }
}
