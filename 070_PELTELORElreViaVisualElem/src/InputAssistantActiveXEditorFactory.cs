/*
 * Supplies the property view with an editor for ActiveX selection. The constructor builds one
 * InputAssistantActiveXTreeTableViewEditor for the given project handle and owning object, and
 * every call to CreatePropertyViewEditor returns that same instance.
 */
#region Using Directives

using System;

using _3S.ElreVia.PropertyView;

#endregion // Using Directives
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// The editor factory for InputAssistantActiveXTreeTableViewEditor.
	/// </summary>
	public class InputAssistantActiveXEditorFactory : _3S.ElreVia.PropertyView.IPropertyViewEditorFactory
	{
		#region Constructor
		private InputAssistantActiveXTreeTableViewEditor _editor;

		public InputAssistantActiveXEditorFactory(int nProjectHandle, Guid owningObjectGuid) {
			_editor = new InputAssistantActiveXTreeTableViewEditor(nProjectHandle, owningObjectGuid);
		}
		#endregion // Constructor

		#region IPropertyViewEditorFactory Members
		/// <summary>
		/// Creates an IPropertyViewEditor.
		/// </summary>
		/// <param name="guid">The guid.</param>
		/// <returns name="IPropertyViewEditor">An IPropertyViewEditor instance.</returns>
		public _3S.ElreVia.PropertyView.IPropertyViewEditor CreatePropertyViewEditor(Guid guid) {
			// The guid argument is ignored, so all callers share one editor and its stored project
			// handle and object guid.
			return _editor;
		}	
		#endregion // IPropertyViewEditorFactory Members
	}
}
