using System;

using _3S.ElreVia.InputAssistant;
using _3S.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElem;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Creates an <see cref="InputAssistantTraceTreeTableViewEditor"/> editor.
	/// </summary>
	public class InputAssistantTraceEditorFactory : IPropertyViewEditorFactory
	{
		/// <summary>
		/// Holds th editor in case we re-use it.
		/// </summary>
		private InputAssistantTraceTreeTableViewEditor _editor;


		#region construction / destruction

		public InputAssistantTraceEditorFactory(int nProjectHandle, Guid owningObjectGuid)
        {
			// A single editor instance is created here and reused for every call.
			_editor = new InputAssistantTraceTreeTableViewEditor(nProjectHandle, owningObjectGuid);
		}


		#endregion

		#region IPropertyViewEditorFactory

        /// <summary>
        /// Creates an editor for the given property view guid.
		/// </summary>
		/// <param name="guid">the property view guid to create the editor for</param>
		/// <returns>an instance of the <see cref="InputAssistantTraceTreeTableViewEditor"/> for all calls</returns>
        public IPropertyViewEditor CreatePropertyViewEditor(Guid guid)
        {
            return _editor;	
		}


		#endregion
	}
}
