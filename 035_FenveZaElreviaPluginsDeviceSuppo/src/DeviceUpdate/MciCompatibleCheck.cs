/*
 * Decides during a device update whether a candidate device description is hidden for the project
 * device it would replace. Match skips every check when the candidate is the same device.
 * Otherwise it hides axis controllers that the remote axis controller manager will not add to this
 * object. For candidates with the Tostandard or Toboot image type, IsMciFitted collects the slots
 * of Toapplication sub-devices under the current device. CanDeviceSupportMciInSlot then hides the
 * candidate if its option module connector has too few adapters for any of those slots. The out
 * flag and the return value always match.
 */
namespace FenveZa.Elrevia.Plugins.DeviceSupport.DeviceUpdate
{
	using System.Collections.Generic;
	using System.Linq;
	using _3S.ElreVia.Core.Components;
	using _3S.ElreVia.Core.Device;
	using _3S.ElreVia.Core.Objects;
	using static _3S.ElreVia.Core.SystemInstances;
	using _3S.ElreVia.DeviceObject;
	using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
    using FenveZa.Elrevia.Plugins.ApplicationsProgramming.Slots;
	using FenveZa.ElreVia.Plugins.Common;
	using FenveZa.MachineControlStudio.AutoCode;
	using FenveZa.MachineControlStudio.Common;
	using FenveZa.MachineControlStudio.Common.Helpers;

	[TypeGuid("{A2B749BA-501F-443F-B06F-670177C22ACA}")]
	internal class MciCompatibleCheck : IDeviceCatalogueFactory
	{
		private IRemoteAxisControllerManager _axisControllerMan =>
			APEnvironment.RemoteAxisControllerManager;


		public bool Match(IMetaObjectStub mos, IDeviceDescription devdesc, IRepositorySource source, out bool bDoNotShowDevice)
		{
			bDoNotShowDevice = false;

			//while occurring any objects in the project tree
			if (mos != null)
			{
                //get the old device
                var olddevice = ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid)?.Object as IDeviceObject;

				// Replacing a device with the same device needs no further checks, so it stays
				// shown.
				if (!(IsSameDevice(olddevice, devdesc)))
				{
					if (_axisControllerMan.IsAxisController(devdesc.DeviceIdentification))
					{
						if (!_axisControllerMan.CanAddController(APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid)?.Object))
						{
							// The assignment sets the out flag and returns true in one step.
							return bDoNotShowDevice = true;
						}
					}

					//check whether device selected is an MCi
					CTProgramImageType programImageType =
						CoreHelper.GetSystemInstance<ICTDeviceInterpreter>().GetCTProgramImageType(devdesc.DeviceIdentification);

					if (programImageType == CTProgramImageType.Tostandard ||
						programImageType == CTProgramImageType.Toboot)
					{
						//check whether device currently has an MCi fitted and what slot (1-4) it's in
						if (IsMciFitted(mos, out List<int> slots))
						{
							//check whether device supports the number of slots that the MCi is currently fitted in
							foreach (int slot in slots)
							{
								// The flag becomes true when a slot is unsupported, and that ends
								// the loop. Example: slots 1 and 3 against two adapters: slot 1
								// passes, and slot 3 sets true and breaks.
								if (!(bDoNotShowDevice = !CanDeviceSupportMciInSlot(devdesc, slot)))
								{
									continue;
								}

								break;
							}
						}
					}
				}
			}

			// Stays false when mos is null or when no check hid the device.
			return bDoNotShowDevice;
		}

		private static bool IsSameDevice(IDeviceObject projectDevice,
			IDeviceDescription targetDevice)
		{
			if ((projectDevice == null) || (targetDevice == null))
			{
				return false;
			}

			CTDeviceIdentification projectDeviceId =
				Elrevia.Plugins.ApplicationsProgramming.DeviceHelper.DeviceInterpreter
					.GetCTDeviceIdentifcationInfo(projectDevice.DeviceInfo);

			// A null identification makes this comparison false, so the Id check below is used. A
			// product id of 0 switches to comparing both devices' product and derivative ids.
			if (projectDeviceId?.ProductId == 0)
			{
				CTDeviceIdentification targetDeviceId =
					Elrevia.Plugins.ApplicationsProgramming.DeviceHelper.DeviceInterpreter
						.GetCTDeviceIdentifcationInfo(targetDevice.DeviceInfo);

				return targetDeviceId != null &&
						(projectDeviceId.ProductId == targetDeviceId.ProductId &&
                         projectDeviceId.DerivativeId == targetDeviceId.DerivativeId);
			}

			return projectDevice.DeviceIdentification.Id == targetDevice.DeviceIdentification.Id;
		}

		/// <summary>
		/// Slots are gathered only when the stub's own device has the Tostandard or Toboot image
		/// type. Returns true when at least one Toapplication sub-device was found.
		/// </summary>
		private static bool IsMciFitted(IMetaObjectStub stub, out List<int> slots)
		{
			slots = new List<int>();

			if 	(ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid).Object is IDeviceObject device)
			{
				CTProgramImageType programImageType =
					CoreHelper.GetSystemInstance<ICTDeviceInterpreter>().GetCTProgramImageType(device);

				if (programImageType == CTProgramImageType.Tostandard ||
					programImageType == CTProgramImageType.Toboot)
				{
					//device is an MCi so check whether anything is fitted and find what slot number
					foreach (System.Guid objectGuid in stub.SubObjectGuids)
					{
						if (ObjectMgr.GetObjectToRead(stub.ProjectHandle, objectGuid).Object is IDeviceObject mci && (
								CoreHelper.GetSystemInstance<ICTDeviceInterpreter>().GetCTProgramImageType(mci)) ==
							CTProgramImageType.Toapplication)
						{
							slots.Add(SlotNumberHelperEx.SlotNumber(mci));
						}
					}
				}
			}

			return slots.Any();
		}

		/// <summary>
		/// Only the first connector whose interface, or any of its additional interfaces, equals
		/// the option module interface decides. Example: four adapters accept slots 1 to 4 but
		/// reject 5. Without such a connector every slot is unsupported.
		/// </summary>
		private static bool CanDeviceSupportMciInSlot(IDeviceDescription devdesc, int slot)
		{
			//enumerate each connector until the option module connector is found
			foreach (IConnector7 connector in devdesc.Connectors)
			{
				bool isOptionModuleConnector = false;

				if (connector.Interface == CTIdentifiers.OptionModuleConnectorInterface)
				{
					isOptionModuleConnector = true;
				}
				else if (connector.AdditionalInterfaces.Count > 0)
				{
					foreach (object additionalInterface in connector.AdditionalInterfaces)
					{
						if (additionalInterface.ToString() == CTIdentifiers.OptionModuleConnectorInterface)
						{
							isOptionModuleConnector =  true;
						}
					}
				}

				if (isOptionModuleConnector)
				{
					//once located, check the number of adapters is equal to or greater than the slot number
					return connector.Adapters.Count >= slot;
				}
			}

			return false;
		}
	}
}
