using _3S.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>The target settings of the visualization's devices that the code generation reads.</summary>
	internal static class LocalTargetSettings
	{
		internal const string SORTING_DISABLED_FOR_HISTORY = "visualization\\alarmtable\\sorting_disabled_for_history";

		/// <summary>Whether the device's target settings turn off the sorting of historic alarms (not set, or no settings: false).</summary>
		internal static bool SortingDisabledForHistoryHelp(ITargetSettings targetSettings) =>
			targetSettings != null && targetSettings.GetBoolValue(SORTING_DISABLED_FOR_HISTORY, false);
	}
}
