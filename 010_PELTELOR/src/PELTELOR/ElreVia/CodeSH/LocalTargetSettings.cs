/*
 * Gives the SH code generator static access to its target settings, each property looking up one
 * setting by key through APEnvironment.TargetSettingsProvider. All properties but
 * FloatingPointUnit query the provider on every read, so callers get whatever the provider returns
 * at that moment; FloatingPointUnit alone is cached after its first lookup.
 */
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.TargetSettings;
using _3S.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CodeSH
{
	[TypeGuid("{96E26BA7-DE43-4AEC-B93A-A9DBD5DD4AD7}")]
	internal class LocalTargetSettings : ITargetSettingsUser
	{
		/// <summary>
		/// Cache for FloatingPointUnit: null until the first read, then returned on every later
		/// read, since this class only assigns it while it is null and never clears it.
		/// </summary>
		static IRegisteredTargetSetting _tsFPU;

		#region Public properties

		/// <summary>
		/// Uses a literal key path rather than a CGConstants name, as do the other literal-keyed
		/// properties below.
		/// </summary>
		internal static IRegisteredTargetSetting CPU
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting("codegenerator\\CPU"); }
		}

		internal static IRegisteredTargetSetting MotorolaByteOrder
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting(CGConstants.TRG_MOTOROLABYTEORDER); }
		}

		internal static IRegisteredTargetSetting FloatingPointUnit
		{
			get
			{
				if(_tsFPU == null)
				{
					_tsFPU = APEnvironment.TargetSettingsProvider.GetSetting(CGConstants.TRG_FPU, true);
				}
				return _tsFPU;
			}
		}

		internal static IRegisteredTargetSetting BreakpointSize
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting(CGConstants.TRG_BREAKPOINT_SIZE); }
		}

		internal static IRegisteredTargetSetting SetPrecisionMode
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting("codegenerator\\set-precision-mode"); }
		}

		internal static IRegisteredTargetSetting SinglePrecisionMode
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting("codegenerator\\single-precision-mode"); }
		}

		internal static IRegisteredTargetSetting RTSGlobaldatapointerArea
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting(CGConstants.TRG_RTS_GLOBALDATAPOINTER_AREA); }
		}

		internal static IRegisteredTargetSetting GBRAlwaysZero
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting("codegenerator\\gbr-always-zero"); }
		}

		internal static IRegisteredTargetSetting RestoreGBR
		{
			get { return APEnvironment.TargetSettingsProvider.GetSetting("codegenerator\\restore-gbr"); }
		}
		#endregion
	}
}
