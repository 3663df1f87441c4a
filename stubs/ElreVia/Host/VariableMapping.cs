// Stand-in for the host platform: one variable mapped to a data element, as the device keeps it.
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    /// <summary>
    /// Holds a mapping's id, variable name, create flag, default variable and FB instance in
    /// serialized fields; only the id has no setter.
    /// </summary>
    [TypeGuid("{6C1F4D3B-8E52-4F90-AB27-3D4E5F6A7B8C}")]
    public class VariableMapping : GenericObject2, IVariableMapping3
    {
        [DefaultSerialization("Id")]
        private long _lId;

        [DefaultSerialization("Variable")]
        private string _stVariable;

        [DefaultSerialization("CreateVariable")]
        private bool _bCreateVariable;

        [DefaultSerialization("DefaultVariable")]
        private string _stDefaultVariable;

        [DefaultSerialization("IoChannelFBInstance")]
        private string _stFBInstance;

        public VariableMapping()
        {
        }

        public VariableMapping(long lId, string stVariable, bool bCreateVariable)
        {
            _lId = lId;
            _stVariable = stVariable;
            _bCreateVariable = bCreateVariable;
        }

        public long Id => _lId;

        public string Variable
        {
            get => _stVariable;
            set => _stVariable = value;
        }

        public bool CreateVariable
        {
            get => _bCreateVariable;
            set => _bCreateVariable = value;
        }

        public string DefaultVariable
        {
            get => _stDefaultVariable;
            set => _stDefaultVariable = value;
        }

        public string IoChannelFBInstance
        {
            get => _stFBInstance;
            set => _stFBInstance = value;
        }
    }
}
