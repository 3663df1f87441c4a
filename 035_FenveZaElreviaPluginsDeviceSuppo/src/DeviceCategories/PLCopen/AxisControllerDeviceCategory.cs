/*
 * Declares the remote axis controller category and places it under the PLCopen devices group. The
 * parent link is not written as a literal GUID. On each read it is looked up by passing the
 * PLCopenDevicesDeviceCategory type to CoreHelper.GetTypeGuid.
 */
namespace FenveZa.Elrevia.Plugins.DeviceSupport.DeviceCategories.PLCopen
{
    using FenveZa.Elrevia.Plugins.DeviceSupport.Properties;
    using FenveZa.MachineControlStudio.Common.Helpers;
    using System;
    using System.Drawing;
    using _3S.ElreVia.Core.Components;
    using FenveZa.MachineControlStudio.Common.Identifiers;

    [TypeGuid("{37C874D9-D415-4F0C-835D-1E6FA0929149}")]
    public class AxisControllerDeviceCategory : DeviceCategoryBase
    {
        public override int Category
        {
            get
            {
                return DeviceCategories.Mcs.PLCopenAxisController;
            }
        }

        /// <summary>
        /// Name is a fixed English literal rather than a Resources entry, and no Description is
        /// overridden.
        /// </summary>
        public override string Name
        {
            get
            {
                return "Remote Axis Controller";
            }
        }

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
                return Resources.RemoteAxisController;
            }
        }
    }
}
