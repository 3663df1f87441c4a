/*
 * Exposes a single target setting, fetched from the environment's target settings provider with
 * the CGConstants.TRG_MOTOROLABYTEORDER key.
 */
using _3S.ElreVia.Core.Components;
using System.Resources;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.CodeRX {
    [TypeGuid("{58042E47-11E0-4DCF-A1FA-6C22BD81668F}")]
	internal class LocalTargetSettings : ITargetSettingsUser
	{
        internal static IRegisteredTargetSetting MotorolaByteOrder
        {
            // Nothing is cached here: every read of the property calls the provider again.
            get
            {
                return APEnvironment.TargetSettingsProvider.GetSetting(CGConstants.TRG_MOTOROLABYTEORDER);
            }
        }
	}
}
