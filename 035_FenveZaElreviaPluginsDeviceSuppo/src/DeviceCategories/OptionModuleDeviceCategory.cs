/*
 * Describes the option-module device category with stateless getters and no required call order.
 * The category number comes from DeviceCategories.Mcs.OptionModules, and the name, description and
 * icon come from the Resources class.
 */
namespace FenveZa.Elrevia.Plugins.DeviceSupport.DeviceCategories
{
    using FenveZa.Elrevia.Plugins.DeviceSupport.Properties;
    using System.Drawing;
    using _3S.ElreVia.Core.Components;
    using FenveZa.MachineControlStudio.Common.Identifiers;

    /// <summary>
    /// Like the non-programmable drive category, it overrides no ParentDeviceCategory, so its
    /// parent comes from DeviceCategoryBase.
    /// </summary>
    [TypeGuid("{6ADEF8E4-FB97-49DB-A8E5-2BA336B9F235}")]
    public class OptionModuleDeviceCategory : DeviceCategoryBase
    {
        public override int Category
        {
            get
            {
                return DeviceCategories.Mcs.OptionModules;
            }
        }

        public override string Description
        {
            get
            {
                return Resources.OptionModuleDeviceCategory_Description;
            }
        }

        public override string Name
        {
            get
            {
                return Resources.OptionModuleDeviceCategory_Name;
            }
        }

        public override Icon SmallIcon
        {
            get
            {
                return Resources.Module;
            }
        }
    }
}
