namespace FenveZa.OfflineCyclicData.Tabs.Panels.Mappings
{
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using FenveZa.OfflineCyclicData.Commands;
    using FenveZa.OfflineCyclicData.Tabs.Panels.Mappings.ViewModels;
    using FenveZa.OfflineCyclicData.Tabs.Panels.Mappings.ViewModels.Devices;
    using FenveZa.OfflineCyclicData.Tabs.Panels.Mappings.ViewModels.Mappings;
    using FenveZa.OfflineCyclicData.Properties;

    /// <summary>
    /// Interaction logic for IecMappingControl.xaml.
    /// </summary>
    public partial class IecMappingControl : MappingControlBase
    {
        /// <summary>
        /// The main view nested object.
        /// </summary>
        private DeviceViewModel _mainContent;

        /// <summary>
        /// Initializes a new instance of the <see cref="IecMappingControl"/> class.
        /// </summary>
        public IecMappingControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets the MainContent.
        /// </summary>
        public DeviceViewModel MainContent
        {
            get
            {
                return this._mainContent;
            }

            private set
            {
                // The static object.Equals lets null on either side compare without throwing.
                if (Equals(value, this._mainContent))
                {
                    return;
                }

                this._mainContent = value;
                this.OnPropertyChanged("MainContent");
            }
        }

        /// <summary>
        /// Handles the event of a link device selection change in the Main panel.
        /// </summary>
        protected override void SubscribingDeviceChanged()
        {
            // Each device change builds a new CouplerViewModel, or null to clear, before the base
            // handler runs. The previous view model and its selected mapping are dropped.
            this.MainContent = this.SubscribingDevice != null ? new CouplerViewModel(this.SubscribingDevice) : null;
            base.SubscribingDeviceChanged();
        }

        /// <summary>
        /// Handles the event of a mapping selection change in the rtEthernet mapping tree.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedPropertyChangedEventArgs{Object}"/> instance containing the event data.</param>
        private void TreeView_OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (this.MainContent != null)
            {
                // A selected node that is not a MappingBaseViewModel clears SelectedMapping.
                // Selections made while there is no MainContent are ignored.
                this.MainContent.SelectedMapping = e.NewValue as MappingBaseViewModel;
            }
        }
    }
}
