/*
 * Settings for an encoder axis, which report AxisType.Encoder and can only be created inside this
 * assembly or by subclasses.
 */
namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Axis
{
    public class EncoderAxisSettings : AxisSettings
    {

        protected internal EncoderAxisSettings()
        {

        }

        public override AxisType AxisType
        {
            get
            {
                return AxisType.Encoder;
            }
        }

        /// <summary>
        /// An encoder axis adds no property text of its own.
        /// </summary>
        protected override string AddCustomProperties()
        {
            return string.Empty;
        }
    }
}
