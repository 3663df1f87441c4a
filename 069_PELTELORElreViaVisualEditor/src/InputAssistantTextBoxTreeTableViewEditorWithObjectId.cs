/*
 * Editor variant whose project handle and object GUID are fixed at construction. Every
 * input-assistant call of the instance uses that one object context.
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
    public class InputAssistantTextBoxTreeTableViewEditorWithObjectId : InputAssistantTextBoxTreeTableViewEditorBase
    {
        /// <summary>
        /// Both values are stored unchecked and never change afterwards.
        /// </summary>
        public InputAssistantTextBoxTreeTableViewEditorWithObjectId(int nProjectHandle, Guid objectGuid)
        {
            _nProjectHandle = nProjectHandle;
            _gdObject = objectGuid;
        }

        protected override Guid ObjectGuid
        {
            get { return _gdObject; }
        }

        protected override int ProjectHandle
        {
            get { return _nProjectHandle; }
        }

        private Guid _gdObject;
        private int _nProjectHandle;
    }
}
