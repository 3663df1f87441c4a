// Stand-in for the host platform: the data of a node of an HTML5 control's hierarchical properties.
namespace _3S.ElreVia.VisualObject
{
    public interface IHierarchicalPropertiesDataEntry
    {
        string Name { get; }

        string VariableType { get; }
    }
}
