using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.MachineControlStudio.Common.Guids;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.ElreVia.Comms.CustomCommands
{
	/// <summary>
	/// Custom command subclass for force active application to operate on Elrevia command set base.
	/// </summary>
	[TypeGuid("{A2AB7B90-4E8D-441C-8553-87D189808A8C}")]
	public class ForceActiveApplicationCommand : FenveZa.ElreVia.Comms.CustomCommands.IpcStandardCommandBase
	{
		/// <summary>
		/// Returns originalCommand.IsVisible(true) if bContextMenu; else returns the result of IpcStandardCommandBase.IsDriveOrOptionApplication is false.
		/// </summary>
		/// <param name="bContextMenu">True when generating a context menu, false if a toolbar.</param>
		/// <param name="originalCommand">Original command object.</param>
		/// <returns>True to show the command, else false.</returns>
		public override bool IsVisible(bool bContextMenu, ICommand originalCommand)
		{
			if (bContextMenu)
			{
				// Context menus keep the stock visibility rule.
				return originalCommand.IsVisible(true);
			}
			else
			{
				// On the toolbar, hidden while a MotionTaskV2 or HighSpeed application is active.
				return !IpcStandardCommandBase.IsDriveOrOptionApplication();
			}
		}

		/// <summary>
		/// Unique guid of the original command being executed
		/// </summary>
		public override System.Guid OriginalCommandGuid
		{
			get
			{
				return CommandGuids.Elrevia.ForceActiveApplicationCommand;
			}
		}
	}
}
