/*
 * Installed PLC binding for boot applications that adds only an Id; unlike
 * InstalledPLCModelBinding the constructor does not take the Id, so it stays zero until assigned.
 */
using ELREVIA.ZALDETOR.AutomationServerCommon.Common;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Installation
{
    public class InstalledPLCModelBindingForBootApp : AbstractInstalledPLCModelBinding
    {
        public InstalledPLCModelBindingForBootApp(
            string name,
            string serial,
            long installationId,
            DeviceIdentification deviceId) : base(name, serial, installationId, deviceId)
        {
        }

        public long Id { get; set; }
    }
}
