// Stand-in for the host platform: one version of an element's interface (the visual editor reaches the element through these; no member of them is called here).
namespace _3S.ElreVia.VisualElem
{
    public interface IVisualElem18 : IVisualElem17
    {
        /// <summary>The element's hotkeys changed, with their access rights.</summary>
        event System.EventHandler<_3S.ElreVia.VisualObject.VisualElementHotkeyConfigurationChangedEventArgsWithAccessRights> HotkeysWithAccessRightsChanged;
    }
}
