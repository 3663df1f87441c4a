using _3S.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// What the query of a visualization's mode leaves out: nothing, or one client object (for example the one being
    /// removed, to ask what the mode will be without it).
    /// </summary>
    public class VisualizationModeIgnoreItems
    {
        public static readonly VisualizationModeIgnoreItems Nothing = new VisualizationModeIgnoreItems(null);

        public VisualizationModeIgnoreItems(IMetaObjectStub metaObjectStubToIgnore)
        {
            MetaObjectStubToIgnore = metaObjectStubToIgnore;
        }

        public IMetaObjectStub MetaObjectStubToIgnore { get; }
    }
}
