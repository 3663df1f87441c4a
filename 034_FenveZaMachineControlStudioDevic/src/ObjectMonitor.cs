/*
 * Watches device updates and keeps PLCopen axis pools consistent with the drive type. Before a
 * device changes from a PLCopen-capable identification to one without support, it asks the user if
 * any axis exists. It then removes every axis under the device's axis pools, or cancels the update
 * on No. After any update it refreshes the navigator nodes of the device's axis pools. The
 * handlers are attached only once OnAllSystemInstancesAvailable runs.
 */
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using FenveZa.Elrevia.Customisation.MessageDialogs;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.ElreviaTypes;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.Common.Identifiers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen
{
    // *********************
    // PLCopen ObjectMonitor
    // *********************

    [SystemInterface("FenveZa.MachineControlStudio.DeviceSupport.PLCopen.ObjectMonitor")]
    [TypeGuid("{F042D798-9CD7-41D4-B9BC-D31310CC6115}")]
    class ObjectMonitor : ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// Returns an IList of Pool objects below the given device guid
        /// </summary>
        private static IList<IObject> GetAxisPools(int projectHandle, Guid deviceGuid, out bool hasAxes)
        {
            IMetaObject deviceMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, deviceGuid);
            if (deviceMetaObject != null)
            {
                IObject deviceObject = deviceMetaObject.Object;
            }

            List<IObject> poolObjects = new List<IObject>();

            // hasAxes must be assigned on every path, so it starts false. A missing device yields
            // an empty list and false.
            hasAxes = false;

            if (deviceMetaObject != null) {
                // Searches all connectors below the device, not only direct children. Each axis
                // pool found is collected, and hasAxes turns true once any pool has a sub-object.
                foreach (var connector in ProjectHelper.FindAllObjectsBelow<IConnector>(deviceMetaObject)) {
                    if (connector.Interface == ConnectorIdentifiers.PLCopen_AxisPool) {
                        IObject obj = connector as IObject;
                        poolObjects.Add(obj);

                        if (obj.MetaObject.SubObjectGuids.Any()) {
                            hasAxes = true;
                        }
                    }
                }
            }

            return poolObjects;
        }

        private static void UpdateTreeNodes(IList<IObject> objs)
        {
            // An empty list does nothing. Otherwise each pool's guid is gathered in list order and
            // all are refreshed in one call.
            if ((objs != null) & (objs.Count > 0))
            {
                var guids = new Guid[objs.Count];
                var i = 0;
                foreach (var poolObject in objs)
                {
                    guids[i++] = poolObject.MetaObject.ObjectGuid;
                }

                UserInterfaceHelper.UpdateNavigatorNodes(guids);
            }
        }

        private void DeviceManager_DeviceUpdating(object sender, DeviceCancelEventArgs e)
        {
            // ProjectHandle - File id of open project
            // ObjectGuid - guid for the device we activated
            // DeviceIdentification - the device type we're changing to
            IDeviceObject origDevice = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid)?.Object as IDeviceObject;
            // A missing original device passes null to the support check. Only a change that loses
            // support reaches the deletion path; every other combination passes through untouched.
            bool fromMSupport = HelperMethods.FastDriveSupportsPLCopen(origDevice?.DeviceIdentification);
            bool toMSupport = HelperMethods.FastDriveSupportsPLCopen(e.DeviceIdentification);

            if (fromMSupport && (!toMSupport))
            {
                // Delete children
                bool hasAxes;
                var apools = GetAxisPools(e.ProjectHandle, e.ObjectGuid, out hasAxes);
                // With no axes under any pool, the update goes ahead without prompting.
                if (hasAxes)
                {
                    if (APEnvironment.MessageDialogManager.ShowDialog(new DeleteAxisOnUpgradeMessageDialog()) ==
                        MessageDialogResult.No)
                    {
                        // Cancelling with an exception stops the update, and the return leaves
                        // every axis in place.
                        e.Cancel(new Exception("The device has not been updated."));
                        return;
                    }

                    IObjectManager objMgr = APEnvironment.ObjectMgr;
                    // Any result other than No reaches here. Only the children of each pool are
                    // removed, and the pool connectors stay.
                    foreach (var apool in apools)
                    {
                        foreach (Guid axisObj in apool.MetaObject.SubObjectGuids)
                        {
                            objMgr.RemoveObject(e.ProjectHandle, axisObj);
                        }
                    }
                }
            }
        }

        private void DeviceManager_DeviceUpdated(object sender, DeviceEventArgs e)
        {
            // For the tab labels
            bool hasAxes;
            // hasAxes is ignored here, since the refresh covers every axis pool of the updated
            // device.
            var pools = GetAxisPools(e.ProjectHandle, e.ObjectGuid, out hasAxes);
            UpdateTreeNodes(pools);
        }

        public void OnAllSystemInstancesAvailable()
        {
            APEnvironment.DeviceManager.DeviceUpdating += DeviceManager_DeviceUpdating;
            APEnvironment.DeviceManager.DeviceUpdated += DeviceManager_DeviceUpdated;
        }
    }
}
