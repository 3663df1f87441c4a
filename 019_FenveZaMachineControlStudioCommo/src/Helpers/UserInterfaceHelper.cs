using System;

namespace FenveZa.MachineControlStudio.Common.Helpers
{
	/// <summary>
	/// Asks the project navigator (the host's tree of the project in the main window) to show
	/// changes that plug-ins made to the project. The navigator itself follows the project
	/// structure; these calls only change what it shows. Without a main window (no-UI runs, the
	/// host runner) there is no navigator, and they do nothing.
	/// </summary>
	public static class UserInterfaceHelper
	{
		/// <summary>
		/// Opens the node of the object in the navigator, so that the objects below it are seen.
		/// </summary>
		public static void ExpandNode(Guid objectGuid)
		{
			if (APEnvironment.EngineOrNull?.Frame == null)
			{
				return;
			}

			// The main window of the stand-in host shows no navigator: nothing to open.
		}

		/// <summary>
		/// Fills the navigator again from the project; with keepExpansion its open nodes stay open.
		/// </summary>
		public static void RefillNavigator(bool keepExpansion)
		{
			if (APEnvironment.EngineOrNull?.Frame == null)
			{
				return;
			}

			// The main window of the stand-in host shows no navigator: nothing to fill.
		}
	}
}
