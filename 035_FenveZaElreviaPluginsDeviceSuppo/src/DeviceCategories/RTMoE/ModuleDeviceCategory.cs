/*
 * Declares the RTMoE IO module category beneath the RTMoE fieldbus group. The getters return the
 * RTMoESlices number, the literal name "RTMoE IO Module" and the shared RTMoE icon.
 */
namespace FenveZa.Elrevia.Plugins.DeviceSupport.DeviceCategories.RTMoE
{
    using FenveZa.Elrevia.Plugins.DeviceSupport.Properties;
    using FenveZa.MachineControlStudio.Common.Helpers;
    using System;
    using System.Drawing;
    using _3S.ElreVia.Core.Components;
    using FenveZa.MachineControlStudio.Common.Identifiers;

    [TypeGuid("{14D11A5B-5938-41ED-9165-3D3C66A1AA9B}")]
    public class ModuleDeviceCategory : DeviceCategoryBase
    {
        public override int Category
        {
            get
            {
                return DeviceCategories.Mcs.RTMoESlices;
            }
        }

        public override string Name
        {
            get
            {
                return "RTMoE IO Module";
            }
        }

        /// <summary>
        /// This uses the same FieldbusRTMoEDeviceCategory lookup as the master and slave
        /// categories. Changing that type argument moves only this category.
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
