using _3S.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.DBC.NetworkImport {
    //implementation of an editor for a CheckBox-TreeTableView
    public class MultiSelectCheckBoxTreeTableViewEditor : CheckBoxTreeTableViewEditor {
        //singleton instance
        public static MultiSelectCheckBoxTreeTableViewEditor Instance = new MultiSelectCheckBoxTreeTableViewEditor();

        //disable editing on single click
        public override bool OneClickEdit(TreeTableViewNode node, int nColumnIndex) {
            // A single click never starts editing here, so a click on a cell stays free for row
            // selection.
            return false;
        }
    }
}
