/*
 * Settings for a virtual axis, which report AxisType.Virtual and can only be created inside this
 * assembly or by subclasses.
 */
namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Axis
{
    public class VirtualAxisSettings : AxisSettings
    {

        protected internal VirtualAxisSettings()
        {

        }

        public override AxisType AxisType
        {
            get
            {
                return AxisType.Virtual;
            }
        }

        /// <summary>
        /// A virtual axis adds no property text of its own.
        /// </summary>
        protected override string AddCustomProperties()
        {
            return string.Empty;
        }
    }
}
