// Stand-in for the host platform: edits a generic cell value; a choice from a fixed list in a drop-down list.
using System.Windows.Forms;

namespace _3S.ElreVia.Controls.Controls
{
    public class GenericCellTreeTableViewEditor : ITreeTableViewEditor
    {
        /// <summary>The editor that edits without asking back.</summary>
        public static ITreeTableViewEditor Silent { get; } = new GenericCellTreeTableViewEditor();

        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            bEditComplete = false;
            if (!(node.CellValues[nColumnIndex] is FixedChoiceCellTreeTableViewCellData choice))
                return null;
            var combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Tag = choice };
            foreach (object item in choice.Items)
                combo.Items.Add(item);
            combo.SelectedIndex = choice.Selection < combo.Items.Count ? choice.Selection : -1;
            return combo;
        }

        public object AcceptEdit(TreeTableViewNode node, Control control) =>
            control.Tag is FixedChoiceCellTreeTableViewCellData choice ? new FixedChoiceCellTreeTableViewCellData(((ComboBox)control).SelectedIndex, choice.Items) : null;

        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex) => false;
    }
}
