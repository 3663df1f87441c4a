// Stand-in for the host platform: the hotkeys of a visualization.
namespace _3S.ElreVia.VisualObject
{
    public interface IHotkeysConfiguration
    {
        IHotkeyInput GetHotkey(long id);

        /// <summary>Adds a hotkey doing what the one given does, for the element with the id; gives back its id.</summary>
        long AddHotkey(IHotkeyInput hotkey, int nElementId);

        /// <summary>Takes the hotkey with the id away; false: there is none.</summary>
        bool RemoveHotkey(long id);

        /// <summary>The hotkeys configured, in the order they were added.</summary>
        System.Collections.Generic.IList<IHotkeyInput> ConfiguredHotkeys { get; }
    }
}
