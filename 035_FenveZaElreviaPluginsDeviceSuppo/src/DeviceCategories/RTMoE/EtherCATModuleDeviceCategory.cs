/*
 * Declares an internal category for EtherCAT modules beneath the RTMoE fieldbus category. It
 * reports the EtherCATSlices number and reuses the RTMoE icon that every RTMoE category in this
 * code shows.
 */
namespace FenveZa.Elrevia.Plugins.DeviceSupport.DeviceCategories.RTMoE
{
    using FenveZa.Elrevia.Plugins.DeviceSupport.Properties;
    using FenveZa.MachineControlStudio.Common.Helpers;
    using System;
    using System.Drawing;
    using _3S.ElreVia.Core.Components;
    using FenveZa.MachineControlStudio.Common.Identifiers;

    /// <summary>
    /// This class is internal while its sibling categories are public, so it is not visible outside
    /// this assembly.
    /// </summary>
    [TypeGuid("{8CB72FC7-E429-45D2-85B6-B0CA21549F0C}")]
    internal class EtherCATModuleDeviceCategory : DeviceCategoryBase
    {
        public override int Category
        {
            get
            {
                return DeviceCategories.Mcs.EtherCATSlices;
            }
        }

        public override string Name
        {
            get
            {
                return "EtherCAT Module";
            }
        }

        /// <summary>
        /// The parent is FieldbusRTMoEDeviceCategory, found by type, and not RTMoEDeviceCategory,
        /// even though both report the name "RTMoE".
        /// </summary>
        public override Guid ParentDeviceCategory
        {
            get
            {
                return CoreHelper.GetTypeGuid(typeof(FieldbusRTMoEDeviceCategory));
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
