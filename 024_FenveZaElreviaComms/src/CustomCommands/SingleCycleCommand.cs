using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.ElreVia.Comms.CustomCommands
{
	/// <summary>
	/// Custom command subclass for single cycle execution to operate on Elrevia command set base.
	/// </summary>
	[TypeGuid("{8C14B709-C87D-4899-A89C-C4E6245A7361}")]
	public class SingleCycleCommand : IpcStandardCommandBase
	{
		/// <summary>
		/// Retrieves whether the command should be visible - always returns false in context menus, and on the toolbar only when no drive or option application is active.
		/// </summary>
		/// <param name="bContextMenu">True when generating a context menu, false if a toolbar.</param>
		/// <param name="originalCommand">The underlying command being overridden.</param>
		/// <returns>True to show command in the toolbar, else false.</returns>
		public override bool IsVisible(bool bContextMenu, ICommand originalCommand)
		{
			// Never shown in context menus, regardless of application type.
			if (bContextMenu)
			{
				//do not surface custom menu entry in context menus
				return false;
			}
			else
			{
				//if we're on a drive or option application, we want to overlay the stock command, assume we're on the main toolbar
				return !IpcStandardCommandBase.IsDriveOrOptionApplication();
			}
		}

		/// <summary>
		/// Identifies the original command to clone
		/// </summary>
		public override System.Guid OriginalCommandGuid
		{
			get { return CommandGuids.Elrevia.SingleCycleCommand; }
		}
	}
}
