// Stand-in for the maker's project-builder contract: a device to add, by its type and id, and the
// name of the new object.
using _3S.ElreVia.DeviceObject;

namespace FenveZa.MachineControlStudio.ProjectBuilder
{
    public interface IDeviceDescriptionEntry
    {
        /// <summary>The installed description (its newest version); null when none is installed.</summary>
        IDeviceDescription DeviceDescription { get; }

        string Id { get; }

        string InstanceName { get; }

        int Type { get; }
    }
}
