/*
 * Declares the drive axes category as a child of the PLCopen devices group. It returns the
 * PLCopenDriveAxes number, a literal name and the LocalAxis icon, with no state of its own.
 */
namespace FenveZa.Elrevia.Plugins.DeviceSupport.DeviceCategories.PLCopen
{
    using FenveZa.Elrevia.Plugins.DeviceSupport.Properties;
    using FenveZa.MachineControlStudio.Common.Helpers;
    using System;
    using System.Drawing;
    using _3S.ElreVia.Core.Components;
    using FenveZa.MachineControlStudio.Common.Identifiers;

    [TypeGuid("{443FF0AC-C411-4E75-AB01-53AE51CE1DB6}")]
    public class DriveAxesDeviceCategory : DeviceCategoryBase
    {
        public override int Category
        {
            get
            {
                return DeviceCategories.Mcs.PLCopenDriveAxes;
            }
        }

        public override string Name
        {
            get
            {
                return "Drive Axes";
            }
        }

        /// <summary>
        /// This is computed from the PLCopenDevicesDeviceCategory type on every read. Moving this
        /// category under another group means changing only this type argument, not a GUID literal.
        /// </summary>
        public override Guid ParentDeviceCategory
        {
            get
            {
                return CoreHelper.GetTypeGuid(typeof(PLCopenDevicesDeviceCategory));
            }
        }

        public override Icon SmallIcon
        {
            get
            {
                return Resources.LocalAxis;
            }
        }
    }
}
