using System.Collections.Generic;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>The hotkeys of a pasted element (written from the editor's call): Redo adds them to the visualization's
	/// hotkeys for the element with the id, Undo takes those added away again.</summary>
	internal class AddHotkeysAction : IUndoableAction
	{
		private readonly VisualEditor _editor;
		private readonly IHotkeyInput[] _hotkeys;
		private readonly int _nElemId;
		private readonly List<long> _addedIds = new List<long>();

		public AddHotkeysAction(VisualEditor editor, IHotkeyInput[] hotkeys, int nElemId)
		{
			_editor = editor;
			_hotkeys = hotkeys;
			_nElemId = nElemId;
		}

		public object Redo()
		{
			IHotkeysConfiguration configuration = _editor.CurrentHotkeysConfiguration;
			if (configuration != null)
			{
				foreach (IHotkeyInput hotkey in _hotkeys)
					_addedIds.Add(configuration.AddHotkey(hotkey, _nElemId));
				_editor.RaiseHotkeysReload();
			}
			return null;
		}

		public void Undo()
		{
			IHotkeysConfiguration configuration = _editor.CurrentHotkeysConfiguration;
			if (configuration != null)
			{
				foreach (long id in _addedIds)
					configuration.RemoveHotkey(id);
				_editor.RaiseHotkeysReload();
			}
			_addedIds.Clear();
		}
	}
}
