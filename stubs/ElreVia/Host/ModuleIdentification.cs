// Stand-in for the host platform: which module of a device description a device comes from.
using _3S.ElreVia.Core.Device;

namespace _3S.ElreVia.Host
{
    public class ModuleIdentification : DeviceIdentification, IModuleIdentification
    {
        public ModuleIdentification(int nType, string stId, string stVersion, string stModuleId)
            : base(nType, stId, stVersion)
        {
            ModuleId = stModuleId;
        }

        public string ModuleId { get; }

        public override string ToString() => base.ToString() + " " + ModuleId;
    }
}
