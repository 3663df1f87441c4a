/*
 * Once all system instances are available, subscribes to device plugging. It cancels plugging with
 * a NotSupportedException for objects that have a PLCopen axis pool connector below them.
 */
using System;

namespace FenveZa.Elrevia.Plugins.DeviceSupport.TFS18537
{
	using _3S.ElreVia.DeviceObject;
	using _3S.ElreVia.Core.Components;
	using MachineControlStudio.Common;

	/// <summary>
	/// An MCi device cannot be moved using drag and drop Elrevia 3S-015006
	/// </summary>
	[TypeGuid("{66722CE4-0B63-4639-8A4A-CADFFF1B647B}")]
	[SystemInterface(
		"FenveZa.Elrevia.Plugins.DeviceSupport.TFS18537.ObjectMovingMonitor")]
	public class ObjectMovingMonitor : ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// Set by EditDeleteCommand while it runs. It is static so the command and the monitor
        /// instance share it.
        /// </summary>
        public static bool Deleting { get; set; }

        public void OnAllSystemInstancesAvailable() => APEnvironment.DeviceManager.DevicePlugging += DeviceManager_DevicePlugging;

        private void DeviceManager_DevicePlugging(object sender, DeviceCancelEventArgs e)
        {
            // Plugging goes ahead during a delete, or when the object in the primary project is
            // named <Empty>.
            if (!Deleting			//Disables cancellation when <Empty> devices are deleted
                && (APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.PrimaryProjectHandle, e.ObjectGuid).Name != "<Empty>"))
            {
                if (HelperMethods.IsObjectMCiWithPLCopen(e.ObjectGuid))
                {
                    e.Cancel(new NotSupportedException(
                        $"MCi devices that support PLCopen cannot be moved and cannot be replaced with a different device without first being deleted."));
                }
            }
        }
	}
}
