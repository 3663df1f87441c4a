namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.VisualObject;

    /// <summary>
    /// Gives the hotkeys a visualization holds (none for any other object).
    /// </summary>
    public class VisualObjectHotkeyConfigurationProvider : IHotkeysConfigurationProvider
    {
        public IHotkeysConfiguration GetHotkeysConfiguration(IObject obj)
        {
            return (obj as IVisualObject4)?.Hotkeys;
        }
    }
}
