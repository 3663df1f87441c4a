namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.SystemEventHandlers
{
	using System;
	using System.Collections.Generic;
	// using FenveZa.Elrevia.Plugins.ApplicationsProgramming.DataAccess; (no type of it is in the repository; nothing of it is used)
	using FenveZa.MachineControlStudio.Common;
	using FenveZa.MachineControlStudio.Common.Guids;
	using FenveZa.MachineControlStudio.Common.Helpers;
	using _3S.ElreVia.Core.Components;
	using _3S.ElreVia.Core.Messages;
	using _3S.ElreVia.Core.Objects;
	using _3S.ElreVia.DeviceObject;

	/// <summary>
	/// Renames pasted slot devices whose names are already in use
	/// </summary>
	[SystemInterface("FenveZa.Elrevia.Plugins.ApplicationsProgramming.SystemEventHandlers.OnSlotDevicePastedMonitor")]
	[TypeGuid("{EB9875A9-27D1-40B0-A1E7-DA3196716B5E}")]
	public class OnSlotDevicePastedMonitor : ISystemInstanceRequiresInitialization
	{
		/// <summary>
		/// Called after all system instances are available.
		/// </summary>
		public void OnAllSystemInstancesAvailable()
		{
			APEnvironment.ObjectMgr.ObjectAdded += this.ObjectMgr_ObjectAdded;
		}

		private void ObjectMgr_ObjectAdded(object sender, ObjectEventArgs e)
		{
			// Only objects added while the paste command is running are treated; plugging and
			// other adds are handled elsewhere.
			if (APEnvironment.OperationManager?.ExecutingCommands?.Contains(CommandGuids.Elrevia.EditPasteCommand) is true
				&& APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid)?.Object is ISlotDeviceObject slotDevice)
			{
				if (slotDevice.GetDeviceObject() is IDeviceObject device && this.HasDuplicateName(device, out string newName))
				{
					try
					{
						// A rename failure leaves the duplicate name in place and adds a warning
						// in place of throwing.
						APEnvironment.ObjectMgr.RenameObject(e.ProjectHandle, device.MetaObject.ObjectGuid, newName);
					}
					catch
					{
						MessageHelper.AddMessage(
							MessageCategoryGuids.Elrevia.PreCompileMessageCategory,
							$"Pasted device ({ newName }) rename error - Ensure that this is unique to prevent monitoring problems",
							Severity.Warning);
					}
				}
			}
		}

		/// <summary>
		/// The added device is itself in the project, so its own entry is skipped; hasDuplicate
		/// is true only when another device uses the same name.
		/// </summary>
		private bool HasDuplicateName(IDeviceObject slotDevice, out string newName)
		{
			string copiedDeviceName = slotDevice.MetaObject?.Name;
			newName = copiedDeviceName;
			bool hasDuplicate = false;

			if (ProjectHelper.FindAllObjects<ISlotDeviceObject>() is IEnumerable<ISlotDeviceObject> allSlotDevices)
			{
				var slotDeviceNames = new List<string>();

				foreach (var currentSlotDevice in allSlotDevices)
				{
					if (currentSlotDevice.GetDeviceObject()?.MetaObject.Name is string currentSlotDeviceName)
					{
						slotDeviceNames.Add(currentSlotDeviceName);

						if (currentSlotDeviceName == copiedDeviceName
							&& currentSlotDevice.GetDeviceObject().MetaObject.ObjectGuid != slotDevice.MetaObject?.ObjectGuid)
						{
							hasDuplicate = true;
						}
					}
				}

				if (hasDuplicate)
				{
					// Takes the lowest free suffix from 1 to 999, e.g. "Drive_1" when "Drive" and
					// "Drive_2" exist. If all are taken, newName stays as the copied name.
					for (int i = 1; i < 1000; i++)
					{
						var tempName = $"{ copiedDeviceName }_{ i }";

						if (!slotDeviceNames.Contains(tempName))
						{
							newName = tempName;
							break;
						}
					}
				}
			}

			return hasDuplicate;
		}
	}
}
