/*
 * Clears latched link status information or a device's global counters, depending on what the
 * parameter is. OnExecute tests the parameter as a MonitoredLogicalLink, then a
 * LogicalLinkViewModel, then a LogicalLinkDevice, and stops at the first type that matches. For
 * links it only sets ClearStatusInfo on each link monitor, and sends nothing itself. OnCanExecute
 * enables the command for each of these types and for coupler drives.
 */
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.OfflineCyclicData.Controls.Links.ViewModel;
using FenveZa.OfflineCyclicData.Monitoring;
using FenveZa.OfflineCyclicData.Tabs.Panels;
using FenveZa.OfflineCyclicData.Utils;
using System;

namespace FenveZa.OfflineCyclicData.Commands
{
	internal class ClearLinkStatusInformationCommand : UserInterfaceDeleteGateCommand
	{
		private static ClearLinkStatusInformationCommand _cmd;
		internal static ClearLinkStatusInformationCommand Commmand
		{
			// The instance is created on the first read and the same one is returned afterwards.
			get { return _cmd ?? (_cmd = new ClearLinkStatusInformationCommand()); }
		}

		internal ClearLinkStatusInformationCommand() : base(OnExecute, OnCanExecute)
		{
			this.Title = "Clear Link Statuses";
			Description = "Clears historical latched link status information. Global counters can only be reset by clearing status information at the device level.";
			IconUri = IconUtilities.CreateResourceUriString("ClearStatuses.png");
		}

		private static void OnExecute(object parameter)
		{
			if(parameter is MonitoredLogicalLink monitoredLink)
			{
				// With NoComms set, no monitor is flagged at all, and the warning is logged
				// against Guid.Empty rather than against a device object.
				if (monitoredLink.NoComms)
				{
					CyclicSysInstances.MessageService.LogWarning(Guid.Empty, "The reset link status command failed to send. Check the device communication settings and try again.");

					return;
				}

				// A link may have no transmitter, and then only its receiving links are flagged.
				if (monitoredLink.Transmitter != null)
				{
					monitoredLink.Transmitter.Monitor.ClearStatusInfo = true;
				}
				foreach (var link in monitoredLink.ReceivingLinks)
				{
					link.Monitor.ClearStatusInfo = true;
				}

				return;
			}

			if(parameter is LogicalLinkViewModel LinkModel)
			{
				foreach(var mon in LinkModel.Monitors)
				{
					// A monitor that has timed out is skipped with its own warning, so the other
					// monitors in the link are still cleared.
					if (mon.Timeout)
					{
						CyclicSysInstances.MessageService.LogWarning(mon.MetaObject.ObjectGuid, "The reset link status command failed to send. Check the device communication settings and try again.");
						continue;
					}

					mon.ClearStatusInfo = true;
				}

				return;
			}

			if(parameter is LogicalLinkDevice linkDevice && linkDevice.OnlineDevice != null)
			{
				if (linkDevice.OnlineDevice.Timeout)
				{
					CyclicSysInstances.MessageService.LogWarning(linkDevice.OnlineDevice.MetaObject.ObjectGuid, "The reset link status command failed to send. Check the device communication settings and try again.");
					return;
				}

				// At device level, global counters are reset rather than per-link flags.
				linkDevice.OnlineDevice.ClearGlobalCounters();
			}
		}

		private static bool OnCanExecute(object parameter)
		{
			if (parameter is LogicalLinkViewModel LinkModel)
			{
				return LinkModel.IsOnline;
			}

			if(parameter is LogicalLinkDevice linkDevice)
			{
				return linkDevice.OnlineDevice != null;
			}

			if (parameter is LogicalDrive LogicalDrive && DeviceTypeHelper.IsCoupler(LogicalDrive.Drive.MetaObject))
			{
				return LogicalDrive.OnlineDevice != null;
			}

			// Always enabled here, because NoComms is only checked when the command runs.
			if(parameter is MonitoredLogicalLink monitoredLink)
			{
				return true;
			}

			return false;
		}
	}
}
