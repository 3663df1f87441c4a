// Stand-in for the host platform: one variable of a trace manager packet.
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualElem;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{2BCD54DC-A526-4402-8D85-2B8F4C645DEF}")]
    public class TraceMgrVariable : GenericObject2, ITraceMgrVariable8
    {
        [DefaultSerialization("VariableName")]
        private string _stVariableName = string.Empty;

        [DefaultSerialization("RecordCondition")]
        private string _stRecordCondition = string.Empty;

        public string VariableName { get => _stVariableName; set => _stVariableName = value; }

        public string RecordCondition { get => _stRecordCondition; set => _stRecordCondition = value; }
    }
}
