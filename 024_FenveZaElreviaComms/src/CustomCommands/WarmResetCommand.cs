using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.ElreVia.Comms.Properties;

namespace FenveZa.ElreVia.Comms.CustomCommands
{
	/// <summary>
	/// Custom command subclass for warm reset to operate on Elrevia command set base.
	/// </summary>
	[TypeGuid("{E15975AF-A9A5-41B3-BBA6-58502FBBBF9A}")]
	public class WarmResetCommand : MachineControlStudio.Common.CustomizedStandardCommandBase
	{
		/// <summary>
		/// Gets the name for this command. Returns the localized override string if a drive application is active.
		/// </summary>
		/// <param name="originalCommand">The underlying command being overridden.</param>
		/// <returns>Localized override name if a drive application is active, else the original command name string.</returns>
		public override string GetName(ICommand originalCommand)
		{
			ICTDeviceInterpreter Interpreter = MachineControlStudio.Common.Helpers.CoreHelper.GetSystemInstance<ICTDeviceInterpreter>();
			// Only MotionTaskV2 gets the override name; HighSpeed applications keep the original
			// name.
			bool bDriveApp = Interpreter.IsActiveApplicationType(CTProgramImageType.MotionTaskV2);

			return bDriveApp ? Resources.WarmResetCommand_DUPNameOverride : originalCommand.Name;
		}

		/// <summary>
		/// Overrides the current version to remap to the warm active application reset command.
		/// </summary>
		public override System.Guid OriginalCommandGuid
		{
			// Only the name changes; visibility and execution stay the stock command's.
			get { return CommandGuids.Elrevia.ResetWarmActiveApplicationCommand; }
		}
	}
}
