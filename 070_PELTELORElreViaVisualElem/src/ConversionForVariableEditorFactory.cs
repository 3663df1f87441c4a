using System;

using _3S.ElreVia.InputAssistant;
using _3S.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElem;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Creates an <see cref="ConversionForVariableEditorTreeTableViewEditor"/> editor.
	/// </summary>
	public class ConversionForVariableEditorFactory : IPropertyViewEditorFactory, PELTELOR.ElreVia.VisualElem.IConversionForVariableEditorFactory
	{

		private ConversionForVariableEditorTreeTableViewEditor _editor;

        public ConversionForVariableEditorFactory(int nProjectHandle, Guid owningObjectGuid)
		{
			// A single editor instance is shared, and every call returns it unchanged.
			_editor = new ConversionForVariableEditorTreeTableViewEditor(nProjectHandle, owningObjectGuid);
		}


        /// <summary>
        /// Creates an editor for the given property view guid.
        /// </summary>
        /// <param name="guid">the property view guid to create the editor for</param>
        /// <returns>an instance of the <see cref="ConversionForVariableEditorTreeTableViewEditor"/> for all calls</returns>
        public IPropertyViewEditor CreatePropertyViewEditor(Guid guid)
        {
            return _editor;	
		}
	}
}
