using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.TargetSettings;

namespace _3S.ElreVia.CodeTIC28x
{
	/// <summary>
	/// The target settings the code generator reads in Setup: whether the device has a floating
	/// point unit, and whether global data is addressed through the DP register. Looked up on every
	/// access, so each read gives the setting the host has registered now.
	/// </summary>
	internal static class LocalTargetSettings
	{
		internal static IRegisteredTargetSetting FloatingPointUnit
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting(CGConstants.TRG_FPU); }
		}

		internal static IRegisteredTargetSetting DpRegisterAddressing
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting(CGConstants.TRG_DP_REGISTER_ADDRESSING); }
		}
	}
}
