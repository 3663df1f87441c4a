// Stand-in for the host platform: the value of a frame interface's entry, kept as its text (a Boolean one
// reads back as a bool), and the editor it is edited with.
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{3B7E1C44-2A9D-4E6F-9B15-7C0D2E4F6A81}")]
    public class HierarchicalPropertiesGenericValue : GenericObject2, IHierarchicalPropertiesGenericValue
    {
        [DefaultSerialization("Value")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private string _stValue = string.Empty;

        [DefaultSerialization("EditorType")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private EditorType _editorType;

        public object Value
        {
            get => _editorType == EditorType.Boolean ? (object)(bool.TryParse(_stValue, out bool b) && b) : _stValue;
            set => _stValue = System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture) ?? string.Empty;
        }

        public EditorType EditorType
        {
            get => _editorType;
            set => _editorType = value;
        }

        public bool ValueIsString => _editorType == EditorType.String;
    }
}
