// Stand-in for the maker's project-builder contract: builds and extends projects by program (part
// 046's ProjectBuilder implements it).
using System;
using System.Collections.Generic;
using System.Net;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.ImplementationObject;
using _3S.ElreVia.TaskConfig;
using FenveZa.Comms.Discovery;
using FenveZa.CommsServer;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.ElreVia.Plugins.Common;

namespace FenveZa.MachineControlStudio.ProjectBuilder
{
    public interface IProjectBuilder : IDisposable
    {
        /// <summary>The project the builder works on.</summary>
        IProject Project { get; }

        /// <summary>Works on the primary project; false when there is none.</summary>
        bool OpenPrimaryProject();

        /// <summary>Makes the new primary project the builder works on; false when it has one.</summary>
        bool Create(string name, string location);

        /// <summary>Whether the project file exists and the user chose not to overwrite it.</summary>
        bool CheckIfProjectExists(string project);

        /// <summary>Adds a device at the top of the project; Guid.Empty when it cannot be added.</summary>
        Guid AddTarget(IDeviceIdentification deviceId, string name);

        /// <summary>Adds the device of the entry under the parent object.</summary>
        Guid AddDevice(IDeviceDescriptionEntry deviceId, Guid parentObjectId);

        /// <summary>Plugs an option module into the device's slot; the slot's id, Guid.Empty when none.</summary>
        Guid AddOptionModule(Guid parentObjectId, string deviceId, int slotNumber);

        /// <summary>Adds the Ethernet adapter to a runtime device; Guid.Empty for other devices.</summary>
        Guid AddEthernetAdapter(Guid deviceObjectId);

        /// <summary>Adds a task with an existing POU (the task factory of DUP devices).</summary>
        void AddTaskDup(ICTTaskDefinition taskDefinition, IecTimeInterval taskInterval, Guid applicationObjectId, Guid taskConfigObjectId, Guid existingPouGuid);

        /// <summary>Adds a task with an existing POU (the task factory of NGA devices).</summary>
        void AddTaskNga(ICTTaskDefinition taskDefinition, IecTimeInterval taskInterval, Guid applicationObjectId, Guid taskConfigObjectId, Guid existingPouGuid);

        void SetActiveApplication(Guid applicationObjectId);

        /// <summary>Sets the device's communication address (and the interface that reaches it).</summary>
        void SetTargetAddress(Guid deviceObjectId, CommsAddress slotAddress, Protocol protocol, IPAddress iNodeIp = null);

        /// <summary>Adds the application objects, the tasks given (with their intervals) and their POUs
        /// (in the language of the factory) to the device.</summary>
        void AddDefaultObjectsToTarget(Guid targetObjectGuid, Dictionary<ICTTaskDefinition, IecTimeInterval> tasks, IImplementationObjectFactory pouImplementationFactory, bool bCreateApplication);

        /// <summary>The same with the tasks by POU name, interval and kind (the host's task factory).</summary>
        void AddDefaultObjectsToTarget(Guid deviceObjectId, List<Tuple<string, IecTimeInterval, KindOfTask>> tasks, IImplementationObjectFactory implementationObjectFactory, bool allowNonProgrammable);

        /// <summary>Adds the devices a network scan found (their programs in the language of the factory).</summary>
        void PopulateFromNetworkScan(IList<INetworkScanDevice> discoveredDevices, IImplementationObjectFactory pouImplementationObjectFactory);
    }
}
