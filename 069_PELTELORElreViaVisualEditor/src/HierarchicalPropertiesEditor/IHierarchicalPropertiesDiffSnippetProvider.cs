namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.ProjectCompare;

    /// <summary>
    /// The compare of two visualizations' interfaces, as a part of the compare of the visualizations.
    /// </summary>
    public interface IHierarchicalPropertiesDiffSnippetProvider : IDiffGenericSnippetProvider
    {
        void Initialize(HierarchicalPropertiesProviderFromObject provider);

        bool IsDirty();

        /// <summary>Writes the accepted differences into the object (commit), or drops them.</summary>
        void Finish(IObject obj, bool commit);
    }
}
