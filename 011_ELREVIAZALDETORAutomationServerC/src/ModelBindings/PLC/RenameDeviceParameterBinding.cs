/*
 * Request body for renaming a PLC node. The parameterless constructor lets binders create an empty
 * instance and then fill the snake_case properties, whose names fix the keys that are bound.
 */
using System.ComponentModel.DataAnnotations;
namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.PLC
{
    public class RenameDeviceParameterBinding
    {
        public RenameDeviceParameterBinding()
        {
        }

        public RenameDeviceParameterBinding(long plcId, string newName)
        {
            this.plc_id = plcId;
            this.new_plc_node_name = newName;
        }

        [Required]
        public long plc_id { get; set; }
        [Required]
        public string new_plc_node_name { get; set; }
    }
}
