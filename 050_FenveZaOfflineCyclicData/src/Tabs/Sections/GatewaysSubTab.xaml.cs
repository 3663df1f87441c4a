/*
 * Lists the section's link devices that support gateway configuration and lets each one be set to
 * gateway or switch mode. On each activation the sub-tab disposes and clears the previous entries,
 * then rebuilds the list from the network's link devices. Each entry is a GatewayDevice whose
 * IsSelected flag reads and writes its GatewayMode. The view binds to the sub-tab itself, which
 * exposes the collection.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Objects;
using FenveZa.OfflineCyclicData.ViewModel;

namespace FenveZa.OfflineCyclicData.Tabs.Sections
{
    /// <summary>
    /// Interaction logic for GatewaysSubTab.xaml
    /// </summary>
    public partial class GatewaysSubTab : SubTab
    {
        public ObservableCollection<GatewayDevice> GatewayDevices { get; private set; }

        public GatewaysSubTab(TabContext context) : base(context)
        {
            InitializeComponent();

            Info = new SynchronizedOnlyTabInfo("TAB_Gateways", "Gateways",
                FenveZa.OfflineCyclicData.Properties.Resources.GatewaysSubTab_Description);


            // The collection is created once and only cleared and refilled later, so the view's
            // binding to it stays valid across activations.
            GatewayDevices = new ObservableCollection<GatewayDevice>();
            DataContext = this;
        }

        internal override void OnActivated()
        {
            base.OnActivated();

            // Dropping the old entries first keeps a repeat activation from adding each device
            // twice and picks up changes in section membership.
            ClearGatewayDevices();

            foreach (LinkDeviceWrapper linkDeviceWrapper in Network.LinkDevices)
            {
                // A device is listed only if the section contains its object GUID and its
                // capabilities report gateway configuration support.
                if (Section.SectionDevices.Contains(linkDeviceWrapper.MetaObject.ObjectGuid)
                    &&
                    linkDeviceWrapper.ReadObject.DeviceCapabilities.SupportsGatewayConfiguration)
                {
                    GatewayDevices.Add(
                        new GatewayDevice(linkDeviceWrapper, Section));
                }
            }
        }

        private void OnDeviceTextBlockOnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // In the wizard context, clicks on a device name are ignored.
            if (TabContext == TabContext.Wizard)
                return;
            if (e.ClickCount == 2)
            {
                if (sender is System.Windows.Controls.TextBlock textBlock)
                {
                    LinkDeviceViewModel viewModel = textBlock.DataContext as LinkDeviceViewModel;
                }
            }
        }

        private void ClearGatewayDevices()
        {
            if (GatewayDevices != null)
            {
                foreach (GatewayDevice gatewayDevice in GatewayDevices)
                {
                    gatewayDevice.Dispose();
                }

                GatewayDevices.Clear();
            }
        }
    }

    public class GatewayDevice : LinkDeviceViewModel
    {
        public override bool? IsSelected
        {
            // True only in Gateway mode.
            get => GatewayMode == GatewayMode.Gateway;
            set
            {
                // Null and false both become Switch, so the getter only ever returns true or
                // false.
                GatewayMode = (value.HasValue && value.Value) ? GatewayMode.Gateway : GatewayMode.Switch;
                OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Shows the device's full path name rather than the base view model's name.
        /// </summary>
        public override string DisplayName => ReadModel.FullDevicePathName;

        public GatewayDevice(LinkDeviceWrapper device, SectionViewModel section) : base(device, section)
        {
        }
    }

    
}
