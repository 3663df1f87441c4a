using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// What the editor puts on the clipboard for one copied element (written from the editor's copy and paste): the
	/// element, its hotkeys, and the visualization it was copied from (a paste into the same one is offset).
	/// </summary>
	[StorageVersion("4.2.0.0")]
	[TypeGuid("{1D0C40C7-4CDE-4C7D-BAE9-5C388C4EE142}")]
	public class VisuEditorClipboardData : GenericObject2, _3S.ElreVia.Core.Storage.IArchivable
	{
		[StorageVersion("4.2.0.0")]
		[DefaultSerialization("VisualElement")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private IVisualElem _visualElement;

		[StorageVersion("4.2.0.0")]
		[DefaultSerialization("Hotkeys")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private IHotkeyInput[] _hotkeys;

		[StorageVersion("4.2.0.0")]
		[DefaultSerialization("EditorGuid")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private Guid _editorGuid;

		public VisuEditorClipboardData()
		{
		}

		public VisuEditorClipboardData(IVisualElem visualElement, IHotkeyInput[] hotkeys)
		{
			_visualElement = visualElement;
			_hotkeys = hotkeys;
			_editorGuid = visualElement.OwningObjectGuid;
		}

		public IVisualElem VisualElement => _visualElement;

		public IHotkeyInput[] Hotkeys => _hotkeys;

		/// <summary>The visualization the element was copied from.</summary>
		public Guid EditorGuid => _editorGuid;
	}
}
