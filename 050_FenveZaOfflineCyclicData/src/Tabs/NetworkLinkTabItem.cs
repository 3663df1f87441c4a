using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using FenveZa.OfflineCyclicData.Tabs.Sections;

namespace FenveZa.OfflineCyclicData.Tabs
{
    /// <summary>
    /// A tab of the link details below the mappings view (link mappings, link settings, online
    /// monitoring). It shows the subscribing device selected in the mappings view, bound to
    /// <see cref="SelectedSubscribingDeviceProperty"/>, and is told when that device changes.
    /// </summary>
    public class NetworkLinkTabItem : TabItem, INotifyPropertyChanged
    {
        public static readonly DependencyProperty SelectedSubscribingDeviceProperty
            = DependencyProperty.Register("SelectedSubscribingDevice", typeof(SubscribingDevice), typeof(NetworkLinkTabItem),
                new PropertyMetadata(null, (d, e) => ((NetworkLinkTabItem)d).SubscribingDeviceChanged()));

        public event PropertyChangedEventHandler PropertyChanged;

        public SubscribingDevice SelectedSubscribingDevice
        {
            get { return (SubscribingDevice)GetValue(SelectedSubscribingDeviceProperty); }
            set { SetValue(SelectedSubscribingDeviceProperty, value); }
        }

        /// <summary>The device the tab shows: the one selected in the mappings view.</summary>
        public SubscribingDevice SubscribingDevice
        {
            get { return SelectedSubscribingDevice; }
            set { SelectedSubscribingDevice = value; }
        }

        protected virtual void SubscribingDeviceChanged()
        {
            OnPropertyChanged(nameof(SubscribingDevice));
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
