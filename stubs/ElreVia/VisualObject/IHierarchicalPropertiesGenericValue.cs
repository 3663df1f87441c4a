// Stand-in for the host platform: the value of a frame interface's entry and the editor it is edited with.
namespace _3S.ElreVia.VisualObject
{
    public interface IHierarchicalPropertiesGenericValue
    {
        object Value { get; set; }

        EditorType EditorType { get; set; }

        /// <summary>Whether the value is edited as a text.</summary>
        bool ValueIsString { get; }
    }
}
