// Stand-in for the host platform: a visualization's hotkeys, each with an id unique in the configuration, stored
// with the visualization.
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{000977D3-8EB2-4603-A8E9-8B25BD35DFAE}")]
    public class HotkeysConfiguration : GenericObject2, IHotkeysConfiguration
    {
        [DefaultSerialization("Hotkeys")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private List<HotkeyInput> _hotkeys = new List<HotkeyInput>();

        [DefaultSerialization("NextId")]
        private long _lNextId;

        public IHotkeyInput GetHotkey(long id) => _hotkeys.FirstOrDefault(h => h.Id == id);

        /// <summary>Adds the hotkey and gives back its id.</summary>
        public long AddHotkey(HotkeyInput hotkey)
        {
            hotkey.Id = _lNextId++;
            _hotkeys.Add(hotkey);
            return hotkey.Id;
        }

        public long AddHotkey(IHotkeyInput hotkey, int nElementId) => AddHotkey(new HotkeyInput(hotkey.InputAction) { ElementId = nElementId });

        public bool RemoveHotkey(long id) => _hotkeys.RemoveAll(h => h.Id == id) > 0;

        public IList<IHotkeyInput> ConfiguredHotkeys => _hotkeys.Cast<IHotkeyInput>().ToList();
    }
}
