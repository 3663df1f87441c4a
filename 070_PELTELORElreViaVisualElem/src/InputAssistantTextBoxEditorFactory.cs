/*
 * Holds one InputAssistantTextBoxTreeTableViewEditor created at construction and returns it for
 * every guid. A write-only flag, false by default, is pushed onto that shared editor at each
 * request, so setting it affects later requests and edits.
 */
using _3S.ElreVia.VisualElem;
namespace PELTELOR.ElreVia.VisualElem
{
    using System;
    using System.Windows.Forms;

    using _3S.ElreVia.InputAssistant;
    using _3S.ElreVia.IECTextEditor;
    using _3S.ElreVia.PropertyView;

    public class InputAssistantTextBoxEditorFactory : IPropertyViewEditorFactory
    {
        private InputAssistantTextBoxTreeTableViewEditor _editor;
        private bool _bSupportIndexPlaceholder = false;

        public InputAssistantTextBoxEditorFactory(int nProjectHandle, Guid owningObjectGuid, IInputAssistantCategory[] category)
        {
            _editor = new InputAssistantTextBoxTreeTableViewEditor(nProjectHandle, owningObjectGuid, category);
        }

        public IPropertyViewEditor CreatePropertyViewEditor(Guid guid)
        {
            _editor.SupportIndexPlaceholder = _bSupportIndexPlaceholder;
            return _editor;
        }

        internal bool SupportIndexPlaceholder
        {
            set { _bSupportIndexPlaceholder = value; }
        }
    }
}
