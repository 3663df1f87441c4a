// Stand-in for the host platform: the description of a device found behind a gateway (or made by the
// host for a device not found): its address, the device it is reached through, its identification and names.
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.Online.GwClient;

namespace _3S.ElreVia.Host
{
    public class TargetDescription : ITargetDescription3, ITargetIdent
    {
        public TargetDescription(IDeviceAddress address, IDeviceAddress parentAddress, int nType, int nId, int nVersion, string stName, string stTypeName)
        {
            Address = address;
            ParentAddress = parentAddress;
            Type = nType;
            Id = nId;
            Version = nVersion;
            Name = stName;
            TypeName = stTypeName;
        }

        public ITargetIdent Ident => this;

        public int Id { get; }

        public int Type { get; }

        public int Version { get; }

        public string Name { get; }

        public string TypeName { get; }

        public IDeviceAddress Address { get; }

        public IDeviceAddress ParentAddress { get; }

        public BlockDriverType BlockDriver { get; set; }

        public string BlockDriverAddress { get; set; }
    }
}
