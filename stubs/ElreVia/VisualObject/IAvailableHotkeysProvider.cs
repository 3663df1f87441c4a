// Stand-in for the host platform: the visualization's hotkeys (no member of it is called here).
namespace _3S.ElreVia.VisualObject
{
    public interface IAvailableHotkeysProvider
    {
    }
}
