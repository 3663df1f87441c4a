/*
 * Holds one FontSizeVariableTreeTableViewEditor created at construction and returns it for every
 * guid. The factory's SupportIndexPlaceholder flag is copied onto the editor at each request, so a
 * change to the flag reaches the shared editor at the next request.
 */
using _3S.ElreVia.VisualElem;
namespace PELTELOR.ElreVia.VisualElem
{
    using System;
    using System.Collections;

    using _3S.ElreVia.InputAssistant;
    using _3S.ElreVia.PropertyView;

    public class FontSizeVariableTreeTableViewEditorFactory : IPropertyViewEditorFactory
    {
        private FontSizeVariableTreeTableViewEditor _editor;

        public FontSizeVariableTreeTableViewEditorFactory(int nProjectHandle, Guid owningObjectGuid, IInputAssistantCategory[] category, ICollection comboBoxItems)
        {
            _editor = new FontSizeVariableTreeTableViewEditor(nProjectHandle, owningObjectGuid, category, comboBoxItems);
        }

        public IPropertyViewEditor CreatePropertyViewEditor(Guid guid)
        {
            _editor.SupportIndexPlaceholder = SupportIndexPlaceholder;
            return _editor;
        }

        internal bool SupportIndexPlaceholder
        {
            get;
            set;
        }
    }
}
