using _3S.ElreVia.PropertyView2;
using PELTELOR.ElreVia.VisualEditor.PropertyViewCommon;
using System;
using System.Collections;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualEditor.PropertyView2
{
    /// <summary>
    /// Access rights are edited in a modal dialog opened from BeginEdit, which writes the result
    /// into the model node itself.
    /// </summary>
    public class AccessRightsEditor : ITreeTableViewEditor
    {
        private Guid _parentGuid;

        public AccessRightsEditor(Guid ParentGuid)
        {
            _parentGuid = ParentGuid;
        }

        public object AcceptEdit(ITreeTableViewNode node, Control control)
        {
            // we update the node manually, so we do not need this here
            return null;
        }

        /// <summary>
        /// Returns null, so no inline edit control is created; when no user management is
        /// configured, no dialog opens and nothing changes.
        /// </summary>
        public Control BeginEdit(
                ITreeTableViewNode node, int nColumnIndex, char cImmediate,
                ref bool bEditComplete)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            ITreeTableView treeTableView = node.View;
            if (treeTableView == null)
            {
                throw new ArgumentException("The node is not associated with a view.");
            }

            // for AccessRightDialog show ErrorProvider if user management is not configured
            NodeIndexCellData data = new NodeIndexCellData(node, nColumnIndex);
            InputForAccessRightsDialog dlgAccessRightsInput = new InputForAccessRightsDialog((ArrayList)node.CellValues[nColumnIndex], _parentGuid, true);
            ArrayList dtGroupsAndRights = dlgAccessRightsInput.GetEntriesForPropertyDialog();
            if (!dlgAccessRightsInput.NoUserMgmtConfigured)
            {
                AccessRightsDialog propDialog = new AccessRightsDialog(
                                                    dtGroupsAndRights, 
                                                    dlgAccessRightsInput.ShowErrorProvider,
                                                    OptionsHelperAccessRights.UseGroupHierarchy);
                //Call ITreeModelNode.SetValue. This method ensures
                //that all required events are raised.
                ITreeTableNode modelNode = treeTableView.GetModelNode(data.Node);
                if (modelNode == null)
                {
                    throw new ArgumentException("The node is not associated to a model node.");
                }

                // workaround, otherwise setting the value of the underlying model node is a nop for the usual unknown reason
                // (I think the panel containing the text box of the edit control must be deleted (done as part of the ITreeTableViewNode.EndEdit call),
                // before modifying the property of the underlying model.)
                data.Node.EndEdit(data.ColumnIndex, true);

                if (propDialog.ShowDialog(treeTableView) == DialogResult.OK)
                {
                    // Resetting to defaults is stored as an empty list, not as null.
                    if (!propDialog.SetNodeToDefault())
                    {
                        modelNode.SetValue(data.ColumnIndex, propDialog.GroupsAndRights);
                    }
                    else
                    {
                        // Defaults has to be set ==> We an empty arraylist
                        modelNode.SetValue(data.ColumnIndex, new ArrayList());
                    }
                }
            }
            return null;
        }

        public bool OneClickEdit(ITreeTableViewNode node, int nColumnIndex)
        {
            // begin editing on single mouse click
            return true;
        }
    }
}
