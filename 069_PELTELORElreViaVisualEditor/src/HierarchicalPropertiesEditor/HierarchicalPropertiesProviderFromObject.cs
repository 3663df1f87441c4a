namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.VisualObject;

    /// <summary>
    /// The interface of a visualization object (its frame interface configuration); null for an object that has none.
    /// </summary>
    public class HierarchicalPropertiesProviderFromObject
    {
        public IHierarchicalProperties GetHierarchicalProperties(IObject obj) => (obj as IVisualObject9)?.FrameInterfaceConfiguration;
    }
}
