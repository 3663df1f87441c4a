// Stand-in for the host platform: what the interface editor edits: a frame visualization's interface or a
// POU's.
namespace _3S.ElreVia.VisualObject
{
    public enum HierarchicalPropertiesEditorMode
    {
        Visualization,
        POU
    }
}
