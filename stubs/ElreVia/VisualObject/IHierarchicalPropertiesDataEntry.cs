// Stand-in for the host platform: the data of a node of an HTML5 control's hierarchical properties, or of
// a frame interface's entry.
namespace _3S.ElreVia.VisualObject
{
    public interface IHierarchicalPropertiesDataEntry : System.ICloneable
    {
        string Name { get; set; }

        string VariableType { get; set; }

        string TextId { get; set; }

        string DescriptionId { get; set; }

        /// <summary>The variable the entry maps to.</summary>
        string Variable { get; set; }

        MappingType MappingType { get; set; }

        /// <summary>The entry's value and how it is edited.</summary>
        IHierarchicalPropertiesGenericValue GenericValue { get; }

        /// <summary>The variable type in one spelling (upper case, no blanks), as types are compared.</summary>
        string CanonicalVariableType { get; }
    }
}
