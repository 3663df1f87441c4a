// Stand-in for the host platform: the IO mapping of a data element as the device keeps it: an
// automatic or given IEC address and the variables mapped to it.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{5B0E3C2A-7D41-4E8F-9A16-2C3D4E5F6A7B}")]
    public class IoMapping : GenericObject2, IIoMapping, IVariableMappingCollection
    {
        [DefaultSerialization("AutomaticIecAddress")]
        private bool _bAutomatic = true;

        [DefaultSerialization("IecAddress")]
        private string _stIecAddress = string.Empty;

        [DefaultSerialization("VariableMappings")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private VariableMapping[] _mappings = new VariableMapping[0];

        [DefaultSerialization("NextId")]
        private long _lNextId = 1;

        public bool AutomaticIecAddress
        {
            get => _bAutomatic;
            set => _bAutomatic = value;
        }

        public string IecAddress
        {
            get => _stIecAddress;
            set => _stIecAddress = value;
        }

        public IVariableMappingCollection VariableMappings => this;

        public int Count => _mappings.Length;

        public IVariableMapping this[int nIndex] => _mappings[nIndex];

        public IVariableMapping AddMapping(string stVariable, bool bCreateVariable)
        {
            var mapping = new VariableMapping(_lNextId++, stVariable, bCreateVariable);
            _mappings = _mappings.Concat(new[] { mapping }).ToArray();
            return mapping;
        }

        public void RemoveAt(int nIndex)
        {
            List<VariableMapping> list = _mappings.ToList();
            list.RemoveAt(nIndex);
            _mappings = list.ToArray();
        }

        public IEnumerator GetEnumerator() => _mappings.GetEnumerator();

        public IVariableMapping GetById(long lId) => _mappings.FirstOrDefault(m => m.Id == lId);
    }
}
