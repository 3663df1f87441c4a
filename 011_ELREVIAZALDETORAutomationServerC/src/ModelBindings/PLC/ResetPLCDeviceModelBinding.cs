/*
 * Request body naming a device address and the ResetOption to apply. Both fields are marked
 * Required and are set by the only constructor, so the type has no parameterless creation path.
 */
using ELREVIA.ZALDETOR.AutomationServerCommon.Enums;
using System.ComponentModel.DataAnnotations;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.PLC
{
    public class ResetPLCDeviceModelBinding
    {
        public ResetPLCDeviceModelBinding(string address, ResetOption resetCommand)
        {
            Address = address;
            ResetCommand = resetCommand;
        }

        [Required]
        public string Address { get; set; }
        [Required]
        public ResetOption ResetCommand { get; set; }
    }
}
