/*
 * Declares the RTMoE master category beneath the RTMoE fieldbus group. It returns the RTMoEMaster
 * number, the literal name "Master" and the shared RTMoE icon, and keeps no state.
 */
namespace FenveZa.Elrevia.Plugins.DeviceSupport.DeviceCategories.RTMoE
{
    using FenveZa.Elrevia.Plugins.DeviceSupport.Properties;
    using FenveZa.MachineControlStudio.Common.Helpers;
    using System;
    using System.Drawing;
    using _3S.ElreVia.Core.Components;
    using FenveZa.MachineControlStudio.Common.Identifiers;

    [TypeGuid("{4601D96C-C4F9-4E4B-B9C8-496650C7C303}")]
    public class MasterDeviceCategory : DeviceCategoryBase
    {
        public override int Category
        {
            get
            {
                return DeviceCategories.Mcs.RTMoEMaster;
            }
        }

        public override string Name
        {
            get
            {
                return "Master";
            }
        }

        /// <summary>
        /// The parent is resolved from the FieldbusRTMoEDeviceCategory type on each read. That puts
        /// master, slave and module categories under the same group.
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
