/*
 * Declares the remote axes category under the PLCopen devices group. The getters return the
 * PLCopenRemoteAxes number, a literal name and the RemoteAxis icon, with no stored state.
 */
namespace FenveZa.Elrevia.Plugins.DeviceSupport.DeviceCategories.PLCopen
{
    using FenveZa.Elrevia.Plugins.DeviceSupport.Properties;
    using FenveZa.MachineControlStudio.Common.Helpers;
    using System;
    using System.Drawing;
    using _3S.ElreVia.Core.Components;
    using FenveZa.MachineControlStudio.Common.Identifiers;

    [TypeGuid("{3761FEBB-46FD-4B21-B761-DDC9FFAA4FCD}")]
    public class RemoteAxesDeviceCategory : DeviceCategoryBase
    {
        public override int Category
        {
            get
            {
                return DeviceCategories.Mcs.PLCopenRemoteAxes;
            }
        }

        public override string Name
        {
            get
            {
                return "Remote Axes";
            }
        }

        /// <summary>
        /// The parent is resolved from the PLCopenDevicesDeviceCategory type on each get rather
        /// than cached. Remote axes and the remote axis controller therefore sit side by side in
        /// that group.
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
                return Resources.RemoteAxis;
            }
        }
    }
}
