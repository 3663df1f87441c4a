using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.ElreVia.Comms.CustomCommands
{
	/// <summary>
	/// Custom command subclass for cold reset to operate on Elrevia command set base.
	/// </summary>
	[TypeGuid("{12B831DA-3AD9-4375-825B-6F11E5C24D8F}")]
	public class ResetColdCommand : MachineControlStudio.Common.CustomizedStandardCommandBase
	{
		/// <summary>
		/// Retrieves whether the command should be visible - always returns false in context menus, and on the toolbar only when no drive application is active.
		/// </summary>
		/// <param name="bContextMenu">True when generating a context menu, false if a toolbar.</param>
		/// <param name="originalCommand">The underlying command being overridden.</param>
		/// <returns>True to show command in the toolbar, else false.</returns>
		public override bool IsVisible(bool bContextMenu, ICommand originalCommand)
		{
			// Never shown in context menus, whatever the application type.
			if (bContextMenu)
			{
				//do not surface custom menu entry in context menus
				return false;
			}

			//if we're on a drive application, we want to overlay the stock command, assume we're on the main toolbar
			return !MachineControlStudio.Common.Helpers.CoreHelper.GetSystemInstance<ICTDeviceInterpreter>().IsActiveApplicationType(CTProgramImageType.MotionTaskV2);
		}

		/// <summary>
		/// Identifies the original command to clone
		/// </summary>
		public override System.Guid OriginalCommandGuid
		{
			get { return CommandGuids.Elrevia.ResetColdActiveApplicationCommand; }
		}
	}
}
