// Stand-in for the host platform: the data of a frame interface's entry (its name, type, texts, variable,
// mapping and value).
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{5D2F8A13-6C4B-4F7E-8A39-1E0B7D5C3F92}")]
    public class HierarchicalPropertiesDataEntry : GenericObject2, IHierarchicalPropertiesDataEntry
    {
        [DefaultSerialization("Name")]
        private string _stName = string.Empty;

        [DefaultSerialization("VariableType")]
        private string _stVariableType = string.Empty;

        [DefaultSerialization("TextId")]
        private string _stTextId = string.Empty;

        [DefaultSerialization("DescriptionId")]
        private string _stDescriptionId = string.Empty;

        [DefaultSerialization("Variable")]
        private string _stVariable = string.Empty;

        [DefaultSerialization("MappingType")]
        private MappingType _mappingType;

        [DefaultSerialization("GenericValue")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private HierarchicalPropertiesGenericValue _value = new HierarchicalPropertiesGenericValue();

        public string Name { get => _stName; set => _stName = value; }

        public string VariableType { get => _stVariableType; set => _stVariableType = value; }

        public string TextId { get => _stTextId; set => _stTextId = value; }

        public string DescriptionId { get => _stDescriptionId; set => _stDescriptionId = value; }

        public string Variable { get => _stVariable; set => _stVariable = value; }

        public MappingType MappingType { get => _mappingType; set => _mappingType = value; }

        public IHierarchicalPropertiesGenericValue GenericValue => _value;

        public string CanonicalVariableType => _stVariableType?.Replace(" ", string.Empty).ToUpperInvariant();
    }
}
