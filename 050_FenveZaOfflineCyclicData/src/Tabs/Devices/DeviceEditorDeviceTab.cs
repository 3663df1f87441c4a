/*
 * Sub tab built in code: each field is a label and an input bound by property name to whatever
 * device is selected, and one DataContext on the panel serves all the bindings.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;
using FenveZa.OfflineCyclicData.Devices;

namespace FenveZa.OfflineCyclicData.Tabs.Devices
{
    /// <summary>
    /// The "RT Ethernet" editor's tab of the link device's own settings (enabled, gateway mode,
    /// VLAN, synchronisation), bound to the selected device; read-only while monitoring runs.
    /// </summary>
    public class DeviceEditorDeviceTab : SubTab
    {
        private readonly StackPanel _panel = new StackPanel { Margin = new System.Windows.Thickness(8) };

        public DeviceEditorDeviceTab()
            : base(TabContext.Editor)
        {
            Info = new TabInfo("TAB_DeviceEditor_Device", "Device", "The real-time Ethernet settings of the device.");
            // The second argument of each call is a binding path on the selected device and must
            // match its property name exactly as written.
            AddCheck("Enabled", "Enabled");
            AddChoice("Gateway mode", "GatewayMode", typeof(GatewayMode));
            AddCheck("VLAN enabled", "VlanEnabled");
            AddText("Sync stable window", "SyncStableWindow");
            AddText("Jitter threshold", "JitterThreshold");
            AddChoice("Preferred sync master", "PreferedSyncMaster", typeof(PreferredSyncMaster));
            Content = _panel;
        }

        /// <summary>True: the settings are shown but cannot be changed.</summary>
        public bool ReadOnly
        {
            get { return !_panel.IsEnabled; }
            // Disabling the panel disables every input inside it, which is how the tab becomes
            // read-only.
            set { _panel.IsEnabled = !value; }
        }

        protected override void OnSelectedDeviceChanged()
        {
            // Setting the panel's DataContext points every binding below it at the new device at
            // once; with null, the inputs fall back to their defaults.
            _panel.DataContext = SelectedDevice;
        }

        private void AddCheck(string label, string path)
        {
            var check = new CheckBox { Content = label };
            check.SetBinding(CheckBox.IsCheckedProperty, new Binding(path));
            _panel.Children.Add(check);
        }

        private void AddChoice(string label, string path, Type values)
        {
            // Enum.GetValues yields the enum's values themselves, so the selected item binds
            // straight to an enum-typed property.
            var choice = new ComboBox { ItemsSource = Enum.GetValues(values) };
            choice.SetBinding(ComboBox.SelectedItemProperty, new Binding(path));
            _panel.Children.Add(new Label { Content = label });
            _panel.Children.Add(choice);
        }

        private void AddText(string label, string path)
        {
            var text = new TextBox();
            // A TextBox's Text binding writes back when the box loses focus, not on each key
            // press.
            text.SetBinding(TextBox.TextProperty, new Binding(path));
            _panel.Children.Add(new Label { Content = label });
            _panel.Children.Add(text);
        }
    }
}
