/*
 * Defines the RTMoE group category that the master, slave, module and EtherCAT module categories
 * point to as their parent. It attaches itself under the fieldbus category through a constant
 * GUID, and it overrides no Category.
 */
namespace FenveZa.Elrevia.Plugins.DeviceSupport.DeviceCategories.RTMoE
{
    using FenveZa.Elrevia.Plugins.DeviceSupport.Properties;
    using FenveZa.MachineControlStudio.Common.Guids;
    using System;
    using System.Drawing;
    using _3S.ElreVia.Core.Components;

    [TypeGuid("{03FD2C98-4531-403D-A9EC-FA3A7745388D}")]
    public class FieldbusRTMoEDeviceCategory : DeviceCategoryBase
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

        /// <summary>
        /// Unlike the child categories, which look up their parent by type, this returns a
        /// predefined GUID from DeviceCategoryGuids.
        /// </summary>
        public override Guid ParentDeviceCategory
        {
            get
            {
                return DeviceCategoryGuids.Elrevia.FieldbusDeviceCategory;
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
