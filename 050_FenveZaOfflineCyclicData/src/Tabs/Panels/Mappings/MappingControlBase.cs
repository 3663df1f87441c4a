namespace FenveZa.OfflineCyclicData.Tabs.Panels.Mappings
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using FenveZa.OfflineCyclicData.Tabs.Sections;
    using FenveZa.OfflineCyclicData.Properties;

    /// <summary>
    /// A base class intended for the mapping control classes iec and raw.
    /// </summary>
    public class MappingControlBase : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// The <see cref="SubscribingDevice"/> <see cref="DependencyProperty"/>.
        /// </summary>
        public static readonly DependencyProperty SelectedSubscribingDeviceProperty =
            DependencyProperty.Register("SubscribingDevice", typeof(SubscribingDevice), typeof(MappingControlBase),
            new PropertyMetadata(null, OnSubscribingDeviceChanged));

        /// <summary>
        /// The <see cref="ReadOnly"/> <see cref="DependencyProperty"/>.
        /// </summary>
        public static readonly DependencyProperty ReadOnlyProperty = DependencyProperty.Register(
            "ReadOnly", typeof(bool), typeof(MappingControlBase), new PropertyMetadata(false, OnReadOnlyChanged));

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets or sets the SubscribingDevice.
        /// </summary>
        public SubscribingDevice SubscribingDevice
        {
            get
            {
                // Registered under the name "SubscribingDevice" to match this property. Renaming
                // one without the other breaks bindings by that name.
                return (SubscribingDevice)this.GetValue(SelectedSubscribingDeviceProperty);
            }

            set
            {
                // Setting an equal value does not invoke the change callback, so
                // SubscribingDeviceChanged runs only on a real change. Bindings bypass this setter
                // entirely.
                this.SetValue(SelectedSubscribingDeviceProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether ReadOnly.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return (bool)this.GetValue(ReadOnlyProperty);
            }

            set
            {
                // As with SubscribingDevice, ReadOnlyChanged runs only when the value really
                // changes, whether set here or through a binding.
                this.SetValue(ReadOnlyProperty, value);
            }
        }

        /// <summary>
        /// Called when [selected device changed].
        /// </summary>
        /// <param name="d">The <see cref="DependencyObject"/> instance the tree is within.</param>
        /// <param name="e">The event data.</param>
        private static void OnSubscribingDeviceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as MappingControlBase)?.SubscribingDeviceChanged();
        }

        /// <summary>
        /// Called when [ReadOnly Dependancy property changed].
        /// </summary>
        /// <param name="d">The <see cref="DependencyObject"/> instance the tree is within.</param>
        /// <param name="e">The event data.</param>
        private static void OnReadOnlyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as MappingControlBase)?.ReadOnlyChanged();
        }

        /// <summary>
        /// Handles the event of a link device selection change in the Main panel.
        /// </summary>
        protected virtual void SubscribingDeviceChanged()
        {
        }

        /// <summary>
        /// Handles the event of read only state chaning on the mapping control.
        /// </summary>
        protected virtual void ReadOnlyChanged()
        {
        }

        /// <summary>
        /// Raises the <see cref="PropertyChanged"/> event.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Virtual, so derived controls can intercept notifications. Pass the exact property
            // name that bindings use.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
