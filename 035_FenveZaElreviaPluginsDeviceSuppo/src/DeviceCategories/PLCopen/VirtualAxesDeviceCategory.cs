/*
 * Declares the virtual axes category under the PLCopen devices group. Each getter returns a
 * constant: the PLCopenVirtualAxes number, the literal name "Virtual Axes" and the VirtualAxis
 * icon.
 */
namespace FenveZa.Elrevia.Plugins.DeviceSupport.DeviceCategories.PLCopen
{
    using FenveZa.Elrevia.Plugins.DeviceSupport.Properties;
    using FenveZa.MachineControlStudio.Common.Helpers;
    using System;
    using System.Drawing;
    using _3S.ElreVia.Core.Components;
    using FenveZa.MachineControlStudio.Common.Identifiers;

    [TypeGuid("{EB9BB463-2715-432B-8535-826BD477080C}")]
    public class VirtualAxesDeviceCategory : DeviceCategoryBase
    {
        public override int Category
        {
            get
            {
                return DeviceCategories.Mcs.PLCopenVirtualAxes;
            }
        }

        public override string Name
        {
            get
            {
                return "Virtual Axes";
            }
        }

        /// <summary>
        /// The parent GUID is obtained by handing the PLCopenDevicesDeviceCategory type to
        /// CoreHelper.GetTypeGuid. This ties the link to that class's identity rather than to a
        /// copied value.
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
                return Resources.VirtualAxis;
            }
        }
    }
}
