/*
 * Defines a standalone RTMoE category that shares its name, description and icon with
 * FieldbusRTMoEDeviceCategory. It overrides neither Category nor ParentDeviceCategory, so both
 * come from DeviceCategoryBase.
 */
namespace FenveZa.Elrevia.Plugins.DeviceSupport.DeviceCategories.RTMoE
{
    using FenveZa.Elrevia.Plugins.DeviceSupport.Properties;
    using FenveZa.MachineControlStudio.Common.Helpers;
    using System.Drawing;
    using _3S.ElreVia.Core.Components;

    /// <summary>
    /// The RTMoE child categories in this code name FieldbusRTMoEDeviceCategory as their parent,
    /// not this class.
    /// </summary>
    [TypeGuid("{311218F3-D0F1-4346-B236-86A81902E874}")]
    public class RTMoEDeviceCategory : DeviceCategoryBase
    {
        public override string Description
        {
            get
            {
                return "Real-time motion over ethernet";
            }
        }

        public override string Name
        {
            get
            {
                return "RTMoE";
            }
        }

        public override Icon SmallIcon
        {
            get
            {
                return Resources.RTMoE;
            }
        }
    }
}
