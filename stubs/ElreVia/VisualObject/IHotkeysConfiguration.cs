// Stand-in for the host platform: the hotkeys of a visualization.
namespace _3S.ElreVia.VisualObject
{
    public interface IHotkeysConfiguration
    {
        IHotkeyInput GetHotkey(long id);
    }
}
