using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.MachineControlStudio.Common.Guids;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.ElreVia.Comms.CustomCommands
{
	/// <summary>
	/// Custom command subclass for Flow Control to operate on Elrevia command set base.
	/// </summary>
	[TypeGuid("{C22F1A25-2B56-4EB6-9A60-59082D2DA8ED}")]
	public class FlowControlCommand : IpcStandardCommandBase, ICustomizedToggleCommand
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
			get { return CommandGuids.Elrevia.FlowControlActiveApplicationCommand; }
		}

		#region ICustomizedToggleCommand Members

		/// <summary>
		/// Delegates batch argument creation to the original command.
		/// </summary>
		/// <param name="bInvokedByContextMenu">True if the command was invoked via context menu, false if toolbar.</param>
		/// <param name="originalCommand">The command to which we request an override.</param>
		/// <returns>Output from the original commands IToggleCommand.CreateBatchArguments method.</returns>
		public string[] CreateBatchArguments(bool bInvokedByContextMenu, IToggleCommand originalCommand)
		{
			// Batch arguments, checked state and radio state all pass straight through, so toggle
			// behaviour stays the stock command's.
			return originalCommand.CreateBatchArguments();
		}

		/// <summary>
		/// Returns the checked flag state from the original command object.
		/// </summary>
		/// <param name="originalCommand">The command to query.</param>
		/// <returns>true to display as checked, else false.</returns>
		public bool GetChecked(IToggleCommand originalCommand)
		{
			// Reflects the stock command's state, so this toggle cannot disagree with it.
			return originalCommand.Checked;
		}

        /// <summary>
        /// Returns the radio check flag state from the original command object.
        /// </summary>
        /// <param name="originalCommand">The command to query.</param>
        /// <returns>true to display as a radio check, else false.</returns>
        public bool GetRadioCheck(IToggleCommand originalCommand)
		{
            return originalCommand.RadioCheck;
		}

		#endregion
	}
}
