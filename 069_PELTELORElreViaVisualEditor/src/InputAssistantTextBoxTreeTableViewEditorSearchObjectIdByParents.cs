/*
 * Editor variant that takes its object context from the tree. On each BeginEdit it walks up from
 * the edited node to the nearest visualization node, stores that node's object GUID and project
 * handle, and then lets the base build the editor. AcceptEdit resets the context to the empty GUID
 * and handle -1 before returning the text. Because one shared instance is exposed as Singleton,
 * the stored context belongs to whichever edit is in progress, between its BeginEdit and
 * AcceptEdit.
 */
using System;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.InputAssistant;
using _3S.ElreVia.IECTextEditor;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualEditor
{
    // Derived controls SHOULD override BeginEdit to edit the textbox being configured by the base control!
    public class InputAssistantTextBoxTreeTableViewEditorSearchObjectIdByParents : InputAssistantTextBoxTreeTableViewEditorBase
    {
        public static InputAssistantTextBoxTreeTableViewEditorSearchObjectIdByParents Singleton = new InputAssistantTextBoxTreeTableViewEditorSearchObjectIdByParents();

        protected override Guid ObjectGuid
        {
            get { return _gdObject; }
        }

        protected override int ProjectHandle
        {
            get { return _nProjectHandle; }
        }

        public override Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            DetermineObjectId(node);
            return base.BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete);
        }

        public override object AcceptEdit(TreeTableViewNode node, Control control)
        {
            _gdObject = Guid.Empty;
            _nProjectHandle = -1;

            return base.AcceptEdit(node, control);
        }

        /// <summary>
        /// If the model node is not an update-frame node, or has no visualization ancestor, the
        /// fields keep their current values: the empty GUID and -1 after an AcceptEdit.
        /// </summary>
        private void DetermineObjectId(TreeTableViewNode node)
        {
            UpdateFrameParametersNodeBase nodeWalk = node.View.GetModelNode(node) as UpdateFrameParametersNodeBase;
            if (nodeWalk != null)
            {
                UpdateFrameParametersVisuNode nodeVisu = UpdateFrameUtils.FindParentVisualizationNode(nodeWalk);
                if (nodeVisu != null)
                {
                    _gdObject = nodeVisu.ObjectGuid;
                    _nProjectHandle = nodeVisu.ProjectHandle;
                }
            }
        }

        private Guid _gdObject;
        private int _nProjectHandle;
    }
}
