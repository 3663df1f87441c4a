/*
 * Hands out one InputAssistantTextList per factory instance, either made from the given project
 * and object or created on the first CreatePropertyViewEditor call with the primary project and
 * the passed GUID; every later call returns it unchanged, whatever GUID is passed.
 */
using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.PropertyView;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem {
	[TypeGuid("{182330E5-42ED-4EFB-8897-D7BEFFD9A5B0}")]
	public class InputAssistantTextListEditorFactory : IPropertyViewEditorFactory {
		InputAssistantTextList _editor;

		public InputAssistantTextListEditorFactory() { }

		public InputAssistantTextListEditorFactory(int nProj, Guid gdObj) {
			_editor = new InputAssistantTextList(nProj, gdObj);
		}

		public IPropertyViewEditor CreatePropertyViewEditor(Guid guid) {
			if (_editor == null) {
                Int32 proj = APEnvironment.Engine.Projects.PrimaryProject.Handle;

				_editor = new InputAssistantTextList(proj, guid);
			}
			return _editor;
		}
	}
}
