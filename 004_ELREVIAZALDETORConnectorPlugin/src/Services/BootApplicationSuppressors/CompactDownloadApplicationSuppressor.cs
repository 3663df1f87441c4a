using System;
// using _3S.ElreVia.Core.Application; // host namespace that nothing here uses (the stand-in has no type in it)
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using ELREVIA.ZALDETOR.Connector.Plugin.Properties;
using ELREVIA.ZALDETOR.Connector.Plugin.UI;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services.BootApplicationSuppressors
{
    /// <summary>
    /// Suppresses Boot Applications on a device if said device output is configured for compact download.
    /// This range does not include Libraries, as those are typically transfered anyway
    /// </summary>
    [TypeGuid("{10A57BFE-037A-4A32-B650-0EC0193EF147}")]
    public class CompactDownloadApplicationSuppressor : IZaldetorBootApplicationSuppressor
    {
        /// <inheritdoc />
        public bool SuppressesApplication(IMetaObjectStub app, out string appReason)
        {
            // Any failure is reported as an error message and treated as not suppressed, so the
            // app is still synchronized.
            try
            {
                var deviceObject = TargetSettingsHelper.GetDeviceObjectForAppObject(app);
                var targetSettings = TargetSettingsHelper.GetTargetSettings(deviceObject.DeviceIdentification);
                var compactDownload =
                    LocalTargetSettings.CompactDownload.GetBoolValue(targetSettings);
                // Only the compact-download target setting decides; the device name appears in the
                // reason text.
                if (compactDownload)
                {
                    appReason = string.Format(Resources.CompactDownloadApplicationSuppressorDeviceRequiresCompactDownloadMessage, deviceObject.DeviceInfo.Name);
                    return true;
                }
            } catch(Exception ex)
            {
                ZALDETORMessage.CreateAndAddErrorMessage(
                    ex.Message,
                    app.ProjectHandle,
                    app.ObjectGuid);
            }

            // The out parameter must be assigned on every path, so an empty reason marks the
            // not-suppressed case.
            appReason = "";
            return false;
        }
    }
}
