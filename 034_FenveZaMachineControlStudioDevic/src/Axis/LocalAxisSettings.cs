/*
 * Settings for a drive axis, which report AxisType.Drive and add four tab-indented "Name:= value,"
 * property lines built from overridable address and locality values.
 */
using System;
using System.Text;

namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Axis
{

    public class LocalAxisSettings : AxisSettings
    {

        protected internal LocalAxisSettings()
        {

        }

        public override AxisType AxisType
        {
            get
            {
                return AxisType.Drive;
            }
        }

        protected override string AddCustomProperties()
        {

            StringBuilder drivePropertiesBuilder = new StringBuilder();
            // With the default GetIpAddress, this line reads "IPAddress:= 0,".
            drivePropertiesBuilder.AppendLine(string.Format("\tIPAddress:= {0},", GetIpAddress()));
            // bool.ToString gives True or False, which is uppercased to TRUE or FALSE, so the
            // default gives "Local:= TRUE,".
            drivePropertiesBuilder.AppendLine("\tLocal:= " + GetIsLocal().ToString().ToUpper() + ",");
            drivePropertiesBuilder.AppendLine("\tCyclicDataStart:=0,");
            // Append rather than AppendLine, so the returned text has no trailing newline.
            drivePropertiesBuilder.Append("\tCyclicParameters:=0,");

            return drivePropertiesBuilder.ToString();
        }

        /// <summary>
        /// Subclasses override this to supply the address as a uint.
        /// </summary>
        protected virtual uint GetIpAddress()
        {
            return 0;
        }

        protected virtual bool GetIsLocal()
        {
            return true;
        }
    }
}
