using System;

using _3S.ElreVia.InputAssistant;
using _3S.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElem;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Creates an <see cref="InputAssistantTextBoxAndUnitConversionEditorTreeTableViewEditor"/> editor.
	/// </summary>
	public class InputAssistantTextBoxAndUnitConversionEditorFactory : IPropertyViewEditorFactory
	{
        /// <summary>
        /// This value is copied into the shared editor on every CreatePropertyViewEditor call, so
        /// it only takes effect for editors handed out afterwards.
        /// </summary>
        internal bool SupportIndexPlaceholder
        {
            set
            {
                this._bSupportIndexPlaceholder = value;
            }
        }

        private InputAssistantTextBoxTreeTableViewEditor _editor;

        private bool _bSupportIndexPlaceholder;

        public InputAssistantTextBoxAndUnitConversionEditorFactory(int nProjectHandle, Guid owningObjectGuid, IInputAssistantCategory[] TextBoxcategory)
		{
            // A single editor instance is created here and shared by all nodes that this factory
            // serves.
            _editor = new InputAssistantTextBoxAndUnitConversionEditorTreeTableViewEditor(nProjectHandle, owningObjectGuid, TextBoxcategory);
		}


        /// <summary>
        /// Creates an editor for the given property view guid.
        /// </summary>
        /// <param name="guid">the property view guid to create the editor for</param>
        /// <returns>an instance of the <see cref="InputAssistantTextBoxTreeTableViewEditor"/> for all calls</returns>
        public IPropertyViewEditor CreatePropertyViewEditor(Guid guid)
        {
            _editor.SupportIndexPlaceholder = this._bSupportIndexPlaceholder;
            return _editor;	
		}
	}
}
