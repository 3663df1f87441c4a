/*
 * Base for installed PLC bindings that adds a serial and a required device identification to the
 * name and installation id, which are passed to the base class constructor.
 */
using System.ComponentModel.DataAnnotations;
using ELREVIA.ZALDETOR.AutomationServerCommon.Common;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Installation
{
    public abstract class AbstractInstalledPLCModelBinding : AbstractInstalledPLCModelBindingWithoutSerialAndDevId
    {
        protected AbstractInstalledPLCModelBinding(string name, string serial, long installationId, DeviceIdentification deviceId)
            : base(name, installationId)
        {
            this.Serial = serial;
            this.DeviceIdentification = deviceId;
        }

        public string Serial { get; set; }
        
        [Required]
        public DeviceIdentification DeviceIdentification { get; set; }
    }
}
