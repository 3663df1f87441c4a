/*
 * Models one module slot of a coupler, holding its online side, its project side or both, and
 * derives the action that brings the project in line with the scan.
 */
using _3S.ElreVia.DeviceObject;
using FenveZa.MachineControlStudio.NetworkScanner;

namespace FenveZa.MachineControlStudio.ProjectBuilder.Resolvers
{
    public class CouplerModuleDeviceResolver : DeviceResolver, ICouplerModuleDeviceResolver
    {
        public uint OnlineModuleId { get; }

        public string ProjectDeviceId { get; }

        /// <summary>
        /// Both public constructors chain here, so the side they do not set keeps id 0 or an empty
        /// string.
        /// </summary>
        private CouplerModuleDeviceResolver()
        {
            OnlineModuleId = 0;
            ProjectDeviceId = string.Empty;
        }

        public CouplerModuleDeviceResolver(INetworkCouplerModule module) : this()
        {
            OnlineModuleId = module.ModuleId;
            OnlineDeviceDescription = module.ModuleDescription;
        }

        public CouplerModuleDeviceResolver(string id, IDeviceDescription devdesc) : this()
        {
            ProjectDeviceId = id;
            ProjectDeviceDescription = devdesc;
        }

        protected override void UpdateProjectResolutionAction()
        {
            // Matching identifications give Ok, and online only gives Add_unknown_device. Project
            // only gives Remove_module when OnlineModuleId is 0, as for entries built from a
            // project device, and Out_of_Scope otherwise. Neither side gives Out_of_Scope, and two
            // differing descriptions give Replace_module.
            if (OnlineOfflineMatch)
                ProjectResolutionAction = ProjectResolutionAction.Ok;
            else if (ProjectDeviceDescription == null && OnlineDeviceDescription != null)
                ProjectResolutionAction = ProjectResolutionAction.Add_unknown_device;
            else if (ProjectDeviceDescription != null && OnlineDeviceDescription == null)
                ProjectResolutionAction = OnlineModuleId == 0 ? ProjectResolutionAction.Remove_module : ProjectResolutionAction.Out_of_Scope;
            else if (ProjectDeviceDescription == null && OnlineDeviceDescription == null)
                ProjectResolutionAction = ProjectResolutionAction.Out_of_Scope;
            else
                ProjectResolutionAction = ProjectResolutionAction.Replace_module;
        }
    }
}
