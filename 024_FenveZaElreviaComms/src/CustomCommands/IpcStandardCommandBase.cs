using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.MachineControlStudio.Common.Guids;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.ElreVia.Comms.CustomCommands
{
	/// <summary>
	/// A base class for various custom command classes. Provides common logic for determining visibility of Drive/Option related commands.
	/// </summary>
	public abstract class IpcStandardCommandBase : MachineControlStudio.Common.CustomizedStandardCommandBase
	{
		/// <summary>
		/// Function to determine if the ElreVia programming system is in an Application or Option State.
		/// </summary>
		/// <returns>true if in Application or Option state, false otherwise.</returns>
		protected static bool IsDriveOrOptionApplication()
		{
			ICTDeviceInterpreter Interpreter = MachineControlStudio.Common.Helpers.CoreHelper.GetSystemInstance<ICTDeviceInterpreter>();

			// Checks both types on every call; the interpreter is resolved again each time.
			return Interpreter.IsActiveApplicationType(CTProgramImageType.MotionTaskV2)
				|| Interpreter.IsActiveApplicationType(CTProgramImageType.HighSpeed);
		}
	}
}
