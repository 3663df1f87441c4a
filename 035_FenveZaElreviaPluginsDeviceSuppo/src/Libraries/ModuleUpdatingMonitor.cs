using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.LibManObject;
using _3S.ElreVia.Core.Objects;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
using System;

namespace FenveZa.Elrevia.Plugins.DeviceSupport.Libraries
{
	/// <summary>
	/// Unloads a motion controller's required libraries before its device is updated, so update
	/// requests left unaccepted do not fail later.
	/// </summary>
	[TypeGuid("{5184820C-F273-498E-89E4-1A714ECC15D0}")]
	[SystemInterface("FenveZa.Elrevia.Plugins.DeviceSupport.Libraries.ModuleUpdatingMonitor")]
	internal class ModuleUpdatingMonitor
	{
        /// <summary>
        /// Subscribes immediately if the device manager already exists, otherwise waits until
        /// system instances are created.
        /// </summary>
        public ModuleUpdatingMonitor()
        {
            if (CoreHelper.IsDeviceManagerAvailable())
            {
                Init();
            }
            else
            {
                ComponentManager.Singleton.InstanceFactory.SystemInstanceCreated += OnSystemInstanceCreated;
            }
        }

        private static void OnSystemInstanceCreated(object sender, EventArgs e)
        {
            // Both managers must exist before subscribing, because the handler reads objects
            // through the object manager.
            if (CoreHelper.IsDeviceManagerAvailable() && CoreHelper.IsObjectManagerAvailable())//undo can cause this to be necessary
            {
                Init();
                // Unsubscribes after the first successful Init so the handlers are attached only
                // once.
                ComponentManager.Singleton.InstanceFactory.SystemInstanceCreated -= OnSystemInstanceCreated;
            }
        }

        //Elrevia keep request for updates which aren't accepted so are left for ever in status bar, need to remove them
        //as they cause an exception when batch file completes (because they haven't been installed)
        //Can't use the code in reflectioncleanup as requiredLib isn't on the device doing the update use
        //previous solution of only installing when an update etc.
        private static void OnDeviceUpdating(object sender, DeviceCancelEventArgs e)
        {
            // Runs before the change, so this reads the device as it was before the update.
            IMetaObject device = SystemInstances.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid);
            if (device.Object is IDeviceObject10 deviceObj)
            {
                var ct = CoreHelper.GetSystemInstance<ICTDeviceInterpreter>();
                // Only motion task devices are handled; all other device types are left untouched.
                if (ct.GetCTProgramImageType(deviceObj) == CTProgramImageType.MotionTask)//only want c# modules
                {
                    // Without an application below the device there is nothing to unload the
                    // libraries from.
                    var app = ProjectHelper.FindObjectBelow<ICTApplication>(device);
                    if (app != null)
                    {
                        var reqLibs = deviceObj.DriverInfo.RequiredLibs as IRequiredLibsList2;
                        if (reqLibs != null)
                        {
                            var lib = CoreHelper.GetSystemInstance<ILibraryLoader6>();
                            foreach (IRequiredLib4 l in reqLibs)
                            {
                                // Libraries with no placeholder are unloaded by their full "name,
                                // version (vendor)" string; placeholder libraries are unloaded
                                // through placeholder resolution.
                                if (string.IsNullOrEmpty(l.PlaceHolderLib))//in case of an update of device
                                {
                                    lib.UnloadSystemLibrary($"{l.LibName}, {l.Version} ({l.Vendor})", device.ProjectHandle, app.MetaObject.ObjectGuid);
                                }
                                else
                                {
                                    lib.UnloadSystemPlaceholderLibrary(l.PlaceHolderLib, device.ProjectHandle, app.MetaObject.ObjectGuid, ObjectGuids.Elrevia.PlaceholderResolution);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing if the device manager cannot be obtained.
        /// </summary>
        private static void Init()
        {
            IDeviceManager manager = CoreHelper.GetSystemInstanceSafe<IDeviceManager>();
            if (manager != null)
            {
                manager.DeviceUpdating += OnDeviceUpdating;
            }
        }
	}
}
