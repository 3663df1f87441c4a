// Stand-in for the host platform: one version of an element's interface (the visual editor reaches the element through these; no member of them is called here).
namespace _3S.ElreVia.VisualElem
{
    public interface IVisualElem7 : IVisualElem6
    {
        /// <summary>The element's hotkeys changed.</summary>
        event System.EventHandler<_3S.ElreVia.VisualObject.VisualElementHotkeyConfigurationChangedEventArgs> HotkeysChanged;

        /// <summary>The hotkeys available to the element's actions and the visualization's hotkey configuration.</summary>
        void SetHotkeysInformation(_3S.ElreVia.VisualObject.IAvailableHotkeysProvider availableHotkeysProvider, _3S.ElreVia.VisualObject.IHotkeysConfiguration hotkeysConfiguration);
    }
}
