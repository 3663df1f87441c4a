/*
 * Declares the RTMoE slave category beneath the RTMoE fieldbus group. It is stateless and returns
 * the RTMoESlave number, the literal name "Slave" and the shared RTMoE icon.
 */
namespace FenveZa.Elrevia.Plugins.DeviceSupport.DeviceCategories.RTMoE
{
    using FenveZa.Elrevia.Plugins.DeviceSupport.Properties;
    using FenveZa.MachineControlStudio.Common.Helpers;
    using System;
    using System.Drawing;
    using _3S.ElreVia.Core.Components;
    using FenveZa.MachineControlStudio.Common.Identifiers;

    [TypeGuid("{C1D8DAE0-D96A-4C3E-A720-FA9949C93E22}")]
    public class SlaveDeviceCategory : DeviceCategoryBase
    {
        public override int Category
        {
            get
            {
                return DeviceCategories.Mcs.RTMoESlave;
            }
        }

        public override string Name
        {
            get
            {
                return "Slave";
            }
        }

        /// <summary>
        /// The parent GUID comes from CoreHelper.GetTypeGuid applied to
        /// FieldbusRTMoEDeviceCategory. That places this category next to the master, module and
        /// EtherCAT module categories.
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
