/*
 * Defines the device category for non-programmable drives as a DeviceCategoryBase subclass with no
 * state. Each getter returns a fixed value: the category number from DeviceCategories.Mcs, and the
 * name, description and icon from the Resources class.
 */
namespace FenveZa.Elrevia.Plugins.DeviceSupport.DeviceCategories
{
    using FenveZa.Elrevia.Plugins.DeviceSupport.Properties;
    using System.Drawing;
    using _3S.ElreVia.Core.Components;
    using FenveZa.MachineControlStudio.Common.Identifiers;

    /// <summary>
    /// The TypeGuid attribute identifies this category class. Categories elsewhere in this code
    /// name their parent by such a class identity.
    /// </summary>
    [TypeGuid("{B5065258-58EB-4092-AFBF-00DBF1E0D8EC}")]
    public class NonProgrammableDriveDeviceCategory : DeviceCategoryBase
    {
        public override int Category
        {
            get
            {
                return DeviceCategories.Mcs.NonProgrammableDevices;
            }
        }

        public override string Description
        {
            get
            {
                return Resources.NonProgrammableDriveDeviceCategory_Descrption;
            }
        }

        public override string Name
        {
            get
            {
                return Resources.NonProgrammableDriveDeviceCategory_Name;
            }
        }

        /// <summary>
        /// ParentDeviceCategory is not overridden, so this category's parent is whatever
        /// DeviceCategoryBase supplies.
        /// </summary>
        public override Icon SmallIcon
        {
            get
            {
                return Resources.Drive;
            }
        }
    }
}
