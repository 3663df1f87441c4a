/*
 * Shows the firmware information last read from a device as a sorted list of named values. Reload
 * reads the device's firmware-version property, splits its semicolon-separated key=value text into
 * PropertyViewModel items and fills the bound Properties collection. Each item maps short keys to
 * readable display names.
 */
using FenveZa.ElreVia.Comms.Firmware;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Guids;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Controls;
using System.ComponentModel;

using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Utilities;


namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.LastConnectedInfo
{
    [SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase", Justification = "Internal Defs")]
    public partial class LastConnectedControl
    {
        public LastConnectedControl()
        {
            InitializeComponent();

            Properties = new ObservableCollection<PropertyViewModel>();
            // The control is its own data context, so XAML bindings resolve against Properties on
            // this instance.
            DataContext = this;
        }

        public void Reload(IDeviceObject deviceObject)
        {
            // A null device leaves the current list untouched; the list is cleared only when the
            // firmware-version property is found.
            if(deviceObject is null)
            {
                return;
            }

            if (deviceObject.MetaObject.GetProperty(ObjectGuids.Mcs.DeviceFirmwareVersionProperty) is ICTDeviceFirmwareVersionProperty fwProp)
            {
                Properties.Clear();

                // For example, the text fw=1.2;bl=3 gives the entries fw=1.2 and bl=3; null text
                // leaves the list empty after the clear above.
                var info = fwProp.LastConnectedDeviceFw?.Split(';');

                if (!(info is null))
                {
                    List<PropertyViewModel> items = new List<PropertyViewModel>();

                    foreach (var kvp in info)
                    {
                        try
                        {
                            items.Add(new PropertyViewModel(kvp));
                        }
                        catch(Exception)
                        {
                        }
                    }

                    // Items are added sorted by key with the default string comparison, so the
                    // example above shows bl before fw.
                    Properties.AddRange(items.OrderBy(i => i.Key));
                }
            }
        }
        public ObservableCollection<PropertyViewModel> Properties { get; private set; }
    }

    [SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase", Justification = "Internal Defs")]
    public class PropertyViewModel : INotifyPropertyChanged
    {
        public string Key { get; private set; }
        public string DisplayName
        {
            get
            {
                // Keys match case-insensitively, so FW and fw both read Firmware; unknown keys are
                // displayed as they are.
                switch(Key.ToLower())
                {
                    case "fw": { return "Firmware"; }
                    case "bl": { return "Bootloader"; }
                    case "rtmoe": { return "Real-time Ethernet"; }
                    case "hw": { return "Hardware"; }
                    case "ddf": { return "Device Description"; }
                    default: { return Key; }
                }
            }
        }
        public string Value { get; private set; }

        public PropertyViewModel(string kvp)
        {
            // Only the first two parts are kept, so a=b=c gives Key a and Value b; text with no
            // '=' leaves Key and Value unset.
            var split = kvp.Split('=');

            if (split.Length > 1)
            {
                Key = split[0];
                Value = split[1];
            }
        }

        public override string ToString() => $"{Key} : {Value} ";

        public event PropertyChangedEventHandler PropertyChanged;

        [ElreVia.Plugins.Common.Annotations.NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
