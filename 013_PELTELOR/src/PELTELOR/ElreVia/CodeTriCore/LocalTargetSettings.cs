/*
 * Exposes the registered target setting that controls whether a trap is generated on division by
 * zero, obtained from the environment's target settings provider.
 */
namespace PELTELOR.ElreVia.CodeTriCore
{
	using _3S.ElreVia.Core.Components;
	using _3S.ElreVia.Core.LanguageModel;
	using _3S.ElreVia.Core.TargetSettings;

	[TypeGuid("{98774DAA-EC80-4D2F-86B8-A48265B84227}")]
	internal class LocalTargetSettings : _3S.ElreVia.Core.TargetSettings.ITargetSettingsUser
	{
		#region Localtargetsettings

		internal static _3S.ElreVia.Core.TargetSettings.IRegisteredTargetSetting GenerateTrapForDivByZero
			{
			get
				{
				// The lookup by constant key runs on every read, because the returned setting
				// object is not cached in a field.
				return APEnvironment.TargetSettingsProvider.GetSetting(_3S.ElreVia.Core.LanguageModel.CGConstants.TRG_GENERATE_TRAP_FOR_DIV_BY_ZERO);
				}
			}
			

		#endregion Localtargetsettings
	}
}
