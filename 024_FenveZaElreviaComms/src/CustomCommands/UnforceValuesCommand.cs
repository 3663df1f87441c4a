using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.MachineControlStudio.Common.Guids;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.ElreVia.Comms.CustomCommands
{
	/// <summary>
	/// Command used to unforce focused values on the watch window list. Only available if no drive or option application is active.
	/// </summary>
	[TypeGuid("{BED5F1AD-73E3-4D09-BC02-F1A5DF17B45C}")]
	public class UnforceValuesCommand : FenveZa.ElreVia.Comms.CustomCommands.IpcStandardCommandBase
	{
		/// <summary>
		/// Returns false if the active application type is motion task or high speed, via the IpcStandardCommandBase.IsDriveOrOptionApplication method.
		/// </summary>
		/// <param name="bContextMenu">Unused, but included to satisfy the calling chain.</param>
		/// <param name="originalCommand">Unused, but included to satisfy the calling chain.</param>
		/// <returns>True unless the active application type is motion task or high speed.</returns>
		public override bool IsVisible(bool bContextMenu, ICommand originalCommand)
		{
			// The same rule applies to both context menu and toolbar, since bContextMenu is
			// ignored.
			return !IpcStandardCommandBase.IsDriveOrOptionApplication();
		}
		
		/// <summary>
		/// Unique guid of the original command being executed
		/// </summary>
		public override System.Guid OriginalCommandGuid
		{
			get
			{
				return CommandGuids.Elrevia.UnforceValuesCommand;
			}
		}
	}
}
