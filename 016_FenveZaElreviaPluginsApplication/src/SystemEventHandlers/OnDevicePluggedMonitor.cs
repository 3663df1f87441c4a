/*
 * Guards slot devices as they are plugged, renamed and undone. Plugging is cancelled while the
 * device above the slot, or any device below it, is connected online. After a plug, a URHC
 * program-image slot device whose name another slot device already uses gets a numeric suffix. If
 * an undo renames a slot device to an empty string, it is renamed again to a name derived from its
 * guid. `Init` attaches all three handlers, and only when `DeviceManager` is not null.
 */
namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.SystemEventHandlers
{
	using System;
	using System.Linq;
	using FenveZa.Elrevia.Customisation.OperationMonitor;
	// using FenveZa.Elrevia.Plugins.ApplicationsProgramming.DataAccess; (no type of it is in the repository; nothing of it is used)
	using FenveZa.Elrevia.Plugins.ApplicationsProgramming.Properties;
	using FenveZa.MachineControlStudio.Common;
	using FenveZa.MachineControlStudio.Common.Helpers;
	using _3S.ElreVia.Core;
	using _3S.ElreVia.Core.Components;
	using _3S.ElreVia.Core.Objects;
	using _3S.ElreVia.DeviceObject;

	/// <summary>
	/// OnDevicePluggedMonitor
	/// </summary>
	[SystemInterface("FenveZa.OnDevicePluggedMonitor")]
	[TypeGuid("{1C3C602A-8D74-474F-82A9-9FC8916CF8CC}")]
	internal class OnDevicePluggedMonitor : BaseSystemEventHandler
	{
		private void DeviceManager_DevicePlugged(object sender, DeviceEventArgs e)
		{
			// Check if object is a slot device
			if (ProjectHelper.IsObjectOfType<ISlotDeviceObject>(e.ObjectGuid))
			{
				IMetaObjectStub metaObjectStub = SystemInstances.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);

				// Takes the first device property found on the stub's properties.
				var deviceProperty = metaObjectStub.Properties.First(f => f is IDeviceProperty) as IDeviceProperty;

				// Check this is a CTProgramImage
				if (deviceProperty != null
				&& deviceProperty.DeviceIdentification != null
				&& CoreHelper.GetSystemInstance<ICTDeviceInterpreter>().GetCTProgramImageType(deviceProperty.DeviceIdentification) == CTProgramImageType.URHC)
				{
					string deviceName = metaObjectStub.Name;

					// For example, if "Slot" is taken, the loop tries "Slot_1", then "Slot_2", and
					// so on, until a name is free.
					if (this.IsNameInUse(deviceName, metaObjectStub))
					{
						var generatedUniqueName = this.GenerateUniqueName(deviceName, metaObjectStub);
						CoreHelper.GetSystemInstance<IObjectManager>().RenameObject(e.ProjectHandle, e.ObjectGuid, generatedUniqueName);
					}
				}
			}
		}

		private void DeviceManager_DevicePlugging(object sender, DeviceCancelEventArgs e)
		{
			// Check if object is a slot device
			if (ProjectHelper.IsObjectOfType<ISlotDeviceObject>(e.ObjectGuid) &&
				this.ConnectedDeviceInTree(e.ObjectGuid))
			{
				e.Cancel(new ArgumentException(Resources.DisconnectBeforeMoveDelete));
			}
		}

		internal override void Init()
		{
			// Without a `DeviceManager` the rename handler is not attached either.
			if (DeviceManager != null)
			{
				DeviceManager.DevicePlugged += this.DeviceManager_DevicePlugged;
				DeviceManager.DevicePlugging += this.DeviceManager_DevicePlugging;

				SystemInstances.ObjectMgr.ObjectRenamed += this.ObjectMgr_ObjectRenamed;
			}
		}

		private void ObjectMgr_ObjectRenamed(object sender, ObjectRenamedEventArgs e)
		{
			if (SystemInstances.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid)?.Object is ISlotDeviceObject)
			{
				// Reacts only to a rename to an empty string made while the undo manager is
				// undoing. Any other rename passes untouched.
				if (SystemInstances.ObjectMgr.GetUndoManager(e.ProjectHandle) is IUndoManager6 undoManager
					&& undoManager.InUndo
					&& e.NewName == string.Empty)
				{
					// Any exception from the second rename is swallowed, and the name is left as
					// the undo set it.
					try
					{
						// Workaround to avoid the Elrevia issue - Renaming on undo to an empty string causes Elrevia to become unresponsive
						SystemInstances.ObjectMgr.RenameObject(e.ProjectHandle, e.ObjectGuid, this.GenerateTempSlotDeviceName(e.ObjectGuid));
					}
					catch
					{
					}
				}
			}
		}

		private string GenerateTempSlotDeviceName(Guid slotDeviceId)
		{
			// Uses the first eight hex digits of the guid's standard text form, that is, its first
			// group.
			string firstEightGuidChars = slotDeviceId.ToString().Substring(0, 8);
			return $"CTSlotDevice_{ firstEightGuidChars }";
		}

		/// <summary>
		/// Counts the suffix up from 1. It returns null once the suffix would pass `Int16.MaxValue`
		/// (32767).
		/// </summary>
		private string GenerateUniqueName(string name, IMetaObjectStub existingObject)
		{
			// Start at 1
			int suffix = 1;

			while (this.IsNameInUse($"{ name }_{ suffix }", existingObject))
			{
				suffix++;

				if (suffix > Int16.MaxValue)
				{
					return null;
				}
			}

			return $"{ name }_{ suffix }";
		}

		/// <summary>
		/// Looks at every slot device meta object in the project. The object being named is skipped
		/// by reference, so it never clashes with itself.
		/// </summary>
		private bool IsNameInUse(string name, IMetaObjectStub existingObject) =>
			ProjectHelper.FindAllMetaObjects<ISlotDeviceObject>().Any(
				(obj) => obj.Name == name && obj != existingObject);

		private bool ConnectedDeviceInTree(Guid pluggingDeviceGuid)
		{
			// Checks the device above the slot first, then every device below it. When
			// `OnlineMgrOrNull` is null, no device counts as connected.
			var pluginDevice = ProjectHelper.FindObjectAbove<IDeviceObject>(pluggingDeviceGuid);

			if (APEnvironment.OnlineMgrOrNull?.GetOnlineDevice(pluginDevice.MetaObject.ObjectGuid)?.IsConnected is true)
			{
				return true;
			}

			foreach (var onlineDevice in ProjectHelper.FindAllObjectsBelow<IDeviceObject>(pluginDevice.MetaObject.ObjectGuid))
			{
				if (APEnvironment.OnlineMgrOrNull?.GetOnlineDevice(onlineDevice.MetaObject.ObjectGuid)?.IsConnected is true)
				{
					return true;
				}
			}

			return false;
		}
	}
}
