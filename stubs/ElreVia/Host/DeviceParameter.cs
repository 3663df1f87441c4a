// Stand-in for the host platform: one parameter of a connector's parameter set, as the device keeps it.
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{6EC6A919-31CA-4520-AA53-DA470B671464}")]
    public class DeviceParameter : DataElement, IParameter5
    {
        [DefaultSerialization("Id")]
        private long _lId;

        [DefaultSerialization("Description")]
        private string _stDescription;

        [DefaultSerialization("Download")]
        private bool _bDownload = true;

        public DeviceParameter()
        {
        }

        public DeviceParameter(long lId, string stDescription)
        {
            _lId = lId;
            _stDescription = stDescription;
        }

        public long Id => _lId;

        public string Description => _stDescription;

        public bool Download => _bDownload;

        public void SetDownload(bool bDownload) => _bDownload = bDownload;
    }
}
