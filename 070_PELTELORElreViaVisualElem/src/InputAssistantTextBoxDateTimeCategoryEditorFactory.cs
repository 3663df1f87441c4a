using System;

using _3S.ElreVia.InputAssistant;
using _3S.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElem;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Creates an <see cref="InputAssistantTextBoxTreeTableViewEditor"/> editor.
    /// </summary>
    public class InputAssistantTextBoxDateTimeCategoryEditorFactory : IPropertyViewEditorFactory
    {
        private InputAssistantTextBoxTreeTableViewEditor _editor;

        public InputAssistantTextBoxDateTimeCategoryEditorFactory(int nProjectHandle, Guid owningObjectGuid)
        {
            // The editor is built with the date and time category and shared across all nodes.
            _editor = new InputAssistantTextBoxTreeTableViewEditor(nProjectHandle, owningObjectGuid, InputAssistantUtilities.FillDateTimeCategory());
        }


        /// <summary>
        /// Creates an editor for the given property view guid.
        /// </summary>
        /// <param name="guid">the property view guid to create the editor for</param>
        /// <returns>an instance of the <see cref="InputAssistantTextBoxTreeTableViewEditor"/> for all calls</returns>
        public IPropertyViewEditor CreatePropertyViewEditor(Guid guid)
        {
            // This is set on each call, so the shared editor always uses the date and time
            // callback when it is handed out.
            _editor.IntellisenseCallbackType = EIntelliSenseItemsCallbackType.CallbackTypeDateTime;
            return _editor;
        }
    }
}
