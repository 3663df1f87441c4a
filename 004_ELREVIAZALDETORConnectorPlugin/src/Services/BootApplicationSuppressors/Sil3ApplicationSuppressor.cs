using System.Linq;
// using _3S.ElreVia.Core.Application; // host namespace that nothing here uses (the stand-in has no type in it)
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using ELREVIA.ZALDETOR.Connector.Plugin.Properties;
using ELREVIA.ZALDETOR.Connector.Plugin.UI;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services.BootApplicationSuppressors
{
    /// <summary>
    /// Suppresses Boot Applications on SIL3 devices as these are either uneditable by users and some are handled internally
    /// by other means. This range does not include Libraries, as those are typically transfered anyway
    /// </summary>
    [TypeGuid("{8555DD3A-B244-4F7D-B5C0-3088C2345473}")]
    public class Sil3ApplicationSuppressor : IZaldetorBootApplicationSuppressor
    {
        /// <summary>
        /// The same value is checked both as the device type and as a device category.
        /// </summary>
        internal static readonly int SIL3DEVICETYPE = 4098;

        /// <summary>
        /// Returns true if the boot application is an SIL3 one
        /// These applications can't be properly synchronized by our process
        /// </summary>
        /// <param name="app">The the potentially suppressed <see cref="IMetaObjectStub"/></param>
        /// <returns><c>true</c> if the boot application owned by the <see cref="IImplementationObject"/> owned by the <see cref="IImplementationObject"/> the<see cref="IApplicationObject"/> is device is a SIL3 device can't be transfered</returns>
        public bool SuppressesApplication(IMetaObjectStub app, out string appReason)
        {
            // Lookup errors are logged against the app and do not suppress it.
            try
            {
                var deviceObject = TargetSettingsHelper.GetDeviceObjectForAppObject(app);
                // Matching either the identification type or any category is enough to suppress
                // the app.
                if (deviceObject.DeviceIdentification.Type == SIL3DEVICETYPE ||
                    deviceObject.DeviceInfo.Categories.Contains(SIL3DEVICETYPE))
                {
                    appReason = Resources.SafetyApplicationSuppressorMessage;
                    return true;
                }
            }
            catch (System.Exception ex)
            {
                ZALDETORMessage.CreateAndAddErrorMessage(ex.Message, app.ProjectHandle,
                    app.ObjectGuid);
            }

            // Falls through here when the device is not SIL3 or the check threw.
            appReason = "";
            return false;
        }
    }
}
