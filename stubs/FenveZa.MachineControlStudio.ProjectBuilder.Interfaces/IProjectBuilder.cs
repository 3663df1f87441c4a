// Stand-in for the maker's project-builder contract: builds and extends projects by program (part
// 046's ProjectBuilder implements it).
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core;
using _3S.ElreVia.ImplementationObject;
using FenveZa.Comms.Discovery;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.ElreVia.Plugins.Common;

namespace FenveZa.MachineControlStudio.ProjectBuilder
{
    public interface IProjectBuilder
    {
        /// <summary>The project the builder works on.</summary>
        IProject Project { get; }

        /// <summary>Works on the primary project; false when there is none.</summary>
        bool OpenPrimaryProject();

        /// <summary>Adds the application objects, the tasks given (with their intervals) and their POUs
        /// (in the language of the factory) to the device.</summary>
        void AddDefaultObjectsToTarget(Guid targetObjectGuid, Dictionary<ICTTaskDefinition, IecTimeInterval> tasks, IImplementationObjectFactory pouImplementationFactory, bool bCreateApplication);

        /// <summary>Adds the devices a network scan found (their programs in the language of the factory).</summary>
        void PopulateFromNetworkScan(IList<INetworkScanDevice> discoveredDevices, IImplementationObjectFactory pouImplementationObjectFactory);
    }
}
