/*
 * Sends a trip reset to every device found from the command parameter. SeekPossibleMetaObjects
 * turns the parameter into a list of device meta objects. For each one, OnExecute requests an
 * ITripManager monitor, calls ResetDrive up to ResetRetrys times, and logs a warning if no attempt
 * succeeds. It then releases the monitor it requested.
 */
using FenveZa.ElreVia.Comms.Trips;
using FenveZa.OfflineCyclicData.Controls.Links.ViewModel;
using FenveZa.OfflineCyclicData.Tabs.Panels;
using FenveZa.OfflineCyclicData.Utils;
using _3S.ElreVia.Core.Objects;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.OfflineCyclicData.Commands
{
	internal class ResetDeviceCommand : UserInterfaceDeleteGateCommand
	{
		private static ResetDeviceCommand _cmd;

		public ResetDeviceCommand() : base(OnExecute, OnCanExecute)
		{
			Title = "Clear Trip";
			Description = "Clears any trips on the device";
			IconUri = IconUtilities.CreateResourceUriString("Reset.png");
			AltIconUri = IconUtilities.CreateResourceUriString("ResetSml.png");
		}

		internal static ResetDeviceCommand Command
		{
			get { return _cmd ?? (_cmd = new ResetDeviceCommand()); }
		}

		/// <summary>
		/// ResetDrive runs at most twice: a first success ends the loop, and if both calls return
		/// false, one warning is logged.
		/// </summary>
		private const int ResetRetrys = 2;

		private static void OnExecute(object parameter)
		{
			var metaObjects = SeekPossibleMetaObjects(parameter);

			// SeekPossibleMetaObjects always returns a list, so a parameter of an unknown type
			// only gives an empty loop.
			if(metaObjects==null)
			{
				return;
			}
			
			foreach (var metaObject in metaObjects)
			{
				// If no trip manager is returned, the object is skipped without a warning, and
				// nothing needs to be released.
				ITripManager tripManager = CyclicSysInstances.MonitorManager.RequestMonitor<ITripManager>(metaObject);

				if (tripManager != null)
				{
					var result = false;
					for (int retry = 0; retry < ResetRetrys; retry++)
					{
						result = tripManager.ResetDrive();
						if (result)
						{
							break;
						}
					}

					if (!result)
					{
						CyclicSysInstances.MessageService.LogWarning(metaObject.ObjectGuid, "The reset command failed to send. Check the device communication settings and try again.");
					}

					// Each RequestMonitor is paired with this release for the same meta object,
					// whatever the result of the reset.
					CyclicSysInstances.MonitorManager.ReleaseMonitor<ITripManager>(metaObject, tripManager);
				}
			}	
		}

		private static IEnumerable<IMetaObject> SeekPossibleMetaObjects(object parameter)
		{
			List<IMetaObject> metaObjects = new List<IMetaObject>();

			if (parameter is IMetaObject metaObject)
			{
				metaObjects.Add(metaObject);
			}

			else if (parameter is LogicalLinkDevice)
			{
				metaObjects.Add(((LogicalLinkDevice)parameter).LinkableDevice.MetaObject);
			}

			else if (parameter is LogicalDrive)
			{
				var logicalDrive = (LogicalDrive) parameter;
				if (logicalDrive.Drive != null)
				{
					// For a drive, the first option's linkable device is used before the drive's
					// own meta object, and a drive with a null Drive adds nothing.
					var logicalLinkDevice = logicalDrive.Options.FirstOrDefault();
					if (logicalLinkDevice != null)
					{
						metaObjects.Add(logicalLinkDevice.LinkableDevice.MetaObject);
					}
					else
					{
						metaObjects.Add(logicalDrive.Drive.MetaObject);
					}
				}
			}

			else if(parameter is MonitoredLogicalLink monitoredLink)
			{
				if (monitoredLink.Transmitter != null)
				{
					metaObjects.Add(FindParentLinkDevice(monitoredLink.Transmitter.Monitor.BaseLink));
				}

				// Each receiving link adds the device that owns its base link, after the
				// transmitter's device.
				metaObjects.AddRange(monitoredLink.ReceivingLinks.Select(receivingLink => FindParentLinkDevice(receivingLink.Monitor.BaseLink)));
			}

			return metaObjects;
		}

		private static IMetaObject FindParentLinkDevice(IObject obj)
		{
			// Goes up from the link object to the ILinkDevice that contains it; the result is null
			// when there is none.
			var parentDevice = FrameworkObjectHelper.GetParentToRead<Devices.ILinkDevice>(obj);
			return parentDevice?.MetaObject;
		}

		private static bool OnCanExecute(object parameter)
		{
				// Always enabled, because the parameter is only filtered when the command runs.
				return true;
		}
	}
}
