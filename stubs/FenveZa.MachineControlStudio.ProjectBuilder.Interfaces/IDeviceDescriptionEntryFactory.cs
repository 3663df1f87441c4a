// Stand-in for the maker's project-builder contract: makes the entries that name a device to add
// (part 046's DeviceDescriptionEntryFactory implements it). The parts in the build only hold it.
namespace FenveZa.MachineControlStudio.ProjectBuilder
{
    public interface IDeviceDescriptionEntryFactory
    {
    }
}
