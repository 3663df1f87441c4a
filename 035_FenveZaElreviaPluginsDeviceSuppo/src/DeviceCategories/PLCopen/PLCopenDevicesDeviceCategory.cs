/*
 * Serves as the PLCopen group that the axis, encoder, drive and axis-controller categories name as
 * their parent. Only Name and SmallIcon are overridden, so Category, Description and
 * ParentDeviceCategory fall back to DeviceCategoryBase.
 */
namespace FenveZa.Elrevia.Plugins.DeviceSupport.DeviceCategories.PLCopen
{
    using FenveZa.Elrevia.Plugins.DeviceSupport.Properties;
    using System.Drawing;
    using _3S.ElreVia.Core.Components;

    [TypeGuid("{7D50B4B6-6E54-4F9C-B148-B1AB25A288C7}")]
    public class PLCopenDevicesDeviceCategory : DeviceCategoryBase
    {
        public override string Name
        {
            get
            {
                return "PLCopen Devices";
            }
        }

        public override Icon SmallIcon
        {
            get
            {
                return Resources.PLCopen;
            }
        }
    }
}
