// Stand-in for the maker's project-builder contract: makes the entries that name a device to add
// (part 046's DeviceDescriptionEntryFactory implements it).
using _3S.ElreVia.DeviceObject;

namespace FenveZa.MachineControlStudio.ProjectBuilder
{
    public interface IDeviceDescriptionEntryFactory
    {
        IDeviceDescriptionEntry CreateDeviceDescriptionEntry(IDeviceDescription deviceDescription);

        IDeviceDescriptionEntry CreateDeviceDescriptionEntry(int type, string id, string instanceName);

        IDeviceDescriptionEntry CreateEtherCatMaster();

        IDeviceDescriptionEntry CreateEthernetAdapter();

        IDeviceDescriptionEntry CreateEthernetIpScanner();

        IDeviceDescriptionEntry CreateModbusTcpMaster();
    }
}
