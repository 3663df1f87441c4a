using _3S.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>The target settings the editor reads of a device.</summary>
	internal static class LocalTargetSettings
	{
		/// <summary>Whether the device stores values big-endian.</summary>
		internal static IRegisteredTargetSetting MotorolaByteOrder => APEnvironment.TargetSettingsProvider.GetSetting(@"memory-layout\motorola-byteorder");
	}
}
