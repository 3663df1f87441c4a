/*
 * Installed PLC read view plus a flag telling whether username and password credentials exist; the
 * constructor forwards all its arguments to InstalledPLCModelBinding.
 */
using ELREVIA.ZALDETOR.AutomationServerCommon.Common;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Installation
{
    public class InstalledPLCModelBindingWithCredInfo : InstalledPLCModelBinding
    {
        public InstalledPLCModelBindingWithCredInfo(
            long id,
            string name,
            string serial,
            long installationId,
            DeviceIdentification deviceId)
            : base(id, name, serial, installationId, deviceId)
        {
        }

        public bool HasUsernamePasswordCredentials { get; set; }
    }
}
