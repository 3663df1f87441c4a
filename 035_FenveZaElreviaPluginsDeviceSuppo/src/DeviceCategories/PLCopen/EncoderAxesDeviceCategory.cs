/*
 * Declares the encoder axes category under the PLCopen devices group. The getters return the
 * PLCopenEncoderAxes number, a literal English name and the EncoderAxis icon, and the class holds
 * no state.
 */
namespace FenveZa.Elrevia.Plugins.DeviceSupport.DeviceCategories.PLCopen
{
    using FenveZa.Elrevia.Plugins.DeviceSupport.Properties;
    using FenveZa.MachineControlStudio.Common.Helpers;
    using System;
    using System.Drawing;
    using _3S.ElreVia.Core.Components;
    using FenveZa.MachineControlStudio.Common.Identifiers;

    [TypeGuid("{4723447D-0459-41C1-BD64-1F43AD740DB7}")]
    public class EncoderAxesDeviceCategory : DeviceCategoryBase
    {
        public override int Category
        {
            get
            {
                return DeviceCategories.Mcs.PLCopenEncoderAxes;
            }
        }

        public override string Name
        {
            get
            {
                return "Encoder Axes";
            }
        }

        /// <summary>
        /// The parent is found by type through CoreHelper.GetTypeGuid. The PLCopen axis categories
        /// in this code use this same lookup, so they share one parent.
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
                return Resources.EncoderAxis;
            }
        }
    }
}
