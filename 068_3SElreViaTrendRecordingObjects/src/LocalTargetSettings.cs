using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.TargetSettings;

namespace _3S.ElreVia.TrendRecordingObjects
{
	/// <summary>
	/// The target settings this plug-in reads, looked up anew on every access.
	/// </summary>
	[TypeGuid("{AE8FDC71-55B8-44E8-9DCE-DE5BCC736C1C}")]
	internal class LocalTargetSettings : ITargetSettingsUser
	{
		internal static IRegisteredTargetSetting RuntimeVersion
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting("runtime_identification\\version"); }
		}

		/// <summary>
		/// True for a device that does not support trend recording.
		/// </summary>
		internal static IRegisteredTargetSetting TrendRecordingDisabled
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting("trendrecording\\disabled"); }
		}
	}
}
