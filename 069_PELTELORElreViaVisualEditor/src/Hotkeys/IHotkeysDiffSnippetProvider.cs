namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
    using _3S.ElreVia.ProjectCompare;

    /// <summary>
    /// The compare of two visualizations' hotkeys, as a part of the compare of the visualizations.
    /// </summary>
    public interface IHotkeysDiffSnippetProvider : IDiffGenericSnippetProvider
    {
        void Initialize(VisualObjectHotkeyConfigurationProvider provider);
    }
}
