/*
 * WPF editor control for one link device that uses itself as its DataContext, so XAML reaches the
 * enum value lists and the programmable-target flag next to the SelectedDevice view model supplied
 * by the base class.
 */
namespace FenveZa.OfflineCyclicData.EditorPages
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Diagnostics.CodeAnalysis;

    using FenveZa.OfflineCyclicData.Devices;

    using FenveZa.OfflineCyclicData.ViewModel;
    using FenveZa.MachineControlStudio.Common.Helpers;

    public partial class DeviceEditorControl : EditorControlBase
    {
        public DeviceEditorControl()
        {
            this.InitializeComponent();
            this.DataContext = this;
        }

        public IEnumerable<GatewayMode> GatewayModeValues => Enum.GetValues(typeof(GatewayMode)).Cast<GatewayMode>();

        public IEnumerable<PreferredSyncMaster> PreferredSyncMasterValues => Enum.GetValues(typeof(PreferredSyncMaster)).Cast<PreferredSyncMaster>();

        public bool IsProgrammableTarget
        {
            get
            {
                // Walks up from the selected device's meta object to its enclosing device object,
                // so SelectedDevice must already be set by Initialize before this is read.
                var deviceObject = ProjectHelper.FindObjectAbove<_3S.ElreVia.DeviceObject.IDeviceObject>(SelectedDevice.MetaObject);
                return !DeviceTypeHelper.IsCoupler(deviceObject);
            }
        }
    }
}
