/*
 * Lets the user view and edit a device object's communication address. Assigning DeviceObject runs
 * Update, which reads the device's current address and chooses a view model for it: RTU, Ethernet,
 * or NullAddress when the device has no CT-style address. The template binds to AddressViewModel
 * and can run ChangeProtocolCommand with a protocol value to swap view models. Each view model
 * keeps a working copy of the address and protocol. Every property change writes that copy back to
 * the device, and then to its slot sub-devices, through UpdateAddress.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using static _3S.ElreVia.Core.SystemInstances;
using _3S.ElreVia.DeviceObject;
using FenveZa.CommsServer;
using FenveZa.ElreVia.Comms;
using FenveZa.OfflineCyclicData.Utils;
using FenveZa.OfflineCyclicData.ViewModel;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.WPF;

namespace FenveZa.OfflineCyclicData.Controls
{
    public class DeviceAddressControl : Control, INotifyPropertyChanged
    {
        static DeviceAddressControl()
        {
            // OnDeviceChanged runs whenever a different device is assigned, so the view model
            // always follows the bound device.
            CtDeviceAddressProperty = DependencyProperty.Register("DeviceObject", typeof(IDeviceObject), typeof(DeviceAddressControl), new PropertyMetadata(null, OnDeviceChanged));

            // Makes WPF look up a default style keyed by this type. That template may supply a
            // part named Popup, which OnChangeProtocol closes when it is present.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DeviceAddressControl), new FrameworkPropertyMetadata(typeof(DeviceAddressControl)));
        }

        public static readonly DependencyProperty CtDeviceAddressProperty;

        public IDeviceObject DeviceObject
        {
            get { return (IDeviceObject)GetValue(CtDeviceAddressProperty); }
            set { SetValue(CtDeviceAddressProperty, value); }
        }

        private ViewModelBase _addressViewModel;
        private ICommand _changeProtocolCommand;
        public ICommand ChangeProtocolCommand
        {
            // The command is created on first read and then reused, so every binding sees the same
            // instance.
            get { return _changeProtocolCommand ?? (_changeProtocolCommand = new DelegateCommand(OnChangeProtocol)); }
        }

        private void OnChangeProtocol(object obj)
        {
            // Parameters that are not a Protocol value are ignored. A Protocol value other than
            // Rtu or Ethernet throws.
            if (obj is Protocol)
            {
                // Closes the protocol chooser before the view model is replaced. A template
                // without a Popup part simply skips this step.
                var popup = GetTemplateChild("Popup") as Popup;
                if (popup != null)
                    popup.IsOpen = false;

                switch ((Protocol)obj)
                {
                    case Protocol.Rtu:
                        // A new view model is built even when the protocol has not changed. Its
                        // constructor writes defaults to the device only when the stored protocol
                        // differs. For example, choosing Rtu on a TCP device stores the default
                        // RTU protocol and address 1.
                        AddressViewModel = new RtuViewModel(DeviceObject);
                        break;
                    case Protocol.Ethernet:
                        AddressViewModel = new EthernetViewModel(DeviceObject);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        public ViewModelBase AddressViewModel
        {
            get { return _addressViewModel; }
            private set
            {
                // This is a reference comparison. Every protocol switch creates a new instance, so
                // each switch raises PropertyChanged and the template rebinds.
                if (_addressViewModel == value)
                    return;

                _addressViewModel = value;

                OnPropertyChanged("AddressViewModel");
            }
        }

        private static void OnDeviceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var addressControl = d as DeviceAddressControl;

            if (addressControl != null)
                addressControl.Update();
        }

        private void Update()
        {
            // With no device, the current view model is kept unchanged.
            if (DeviceObject != null)
            {
                var ctDeviceAddress = DeviceObject.CommunicationSettings.Address as ICTDeviceAddress;
                if (ctDeviceAddress != null)
                {
                    // Any protocol other than RTU, including TCP, is shown with the Ethernet view
                    // model.
                    if (ctDeviceAddress.Protocol == CommsServer.Protocol.T_PROTOCOL.RTU)
                    {
                        AddressViewModel = new RtuViewModel(DeviceObject);
                    }
                    else
                    {
                        AddressViewModel = new EthernetViewModel(DeviceObject);
                    }
                }
                else
                {
                    // NullAddress is built without a device, so it writes nothing.
                    AddressViewModel = new NullAddress();
                }
            }
        }
        
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(name));
        }
    }

    /// <summary>
    /// Base class for the address editors. The constructor copies the device's address and protocol
    /// into CommsAddress and Protocol. Derived setters change these copies and then call
    /// UpdateAddress to push them back to the device.
    /// </summary>
    public class AddressViewModel : ViewModelBase
    {
        protected CommsAddress CommsAddress;
        protected CommsServer.Protocol Protocol;
        protected IDeviceObject Device;

        protected ICTDeviceAddress CtDeviceAddress
        {
            // Reads the device setting on every access instead of caching it.
            get { return Device.CommunicationSettings.Address as ICTDeviceAddress; }
        }

        protected AddressViewModel(IDeviceObject device)
        {
            Device = device;
            // A null device, as with NullAddress, leaves every field null and changes nothing.
            if (Device != null)
            {
                if (CtDeviceAddress != null)
                {
                    CommsAddress = CtDeviceAddress.CreateCommsAddress();
                    Protocol = CtDeviceAddress.CreateCommsProtocol();
                }
                else
                {
                    // When the device has no CT address, a new one is created and assigned, and
                    // CommsAddress and Protocol stay null. Derived constructors detect the null
                    // Protocol and fill in defaults.
                    Device.CommunicationSettings.Address = CreateAddress();
                }
            }
        }

        private static ICTDeviceAddress CreateAddress()
        {
            return ComponentManager.Singleton.CreateInstance<ICTDeviceAddress>(ObjectGuids.Mcs.DeviceAddress);
        }

        /// <summary>
        /// Writes the working address to the device. It then walks the device's sub-objects, and
        /// for each slot device with a CT address and a slot number other than -1, writes the same
        /// address combined with that slot number. CommsAddress and Protocol must be set before
        /// this is called.
        /// </summary>
        protected void UpdateAddress()
        {
            CtDeviceAddress.SetCTAddress(CommsAddress, Protocol);

            foreach (var guid in Device.MetaObject.SubObjectGuids)
            {
                var metaObjectStub = ObjectMgr.GetMetaObjectStub(Device.MetaObject.ProjectHandle, guid);

                if (typeof(ISlotDeviceObject).IsAssignableFrom(metaObjectStub.ObjectType))
                {
                    IMetaObject metaObject = null;

                    try
                    {
                        // Opens the sub-object for modification. The finally block hands it back
                        // through SetObject whenever it was opened for modify, even if an
                        // exception is thrown midway.
                        metaObject = ObjectMgr.GetObjectToModify(metaObjectStub.ProjectHandle, metaObjectStub.ObjectGuid);

                        var deviceAdapter = metaObject.Object as IDeviceObject;
                        if (deviceAdapter != null)
                        {
                            var ctDeviceAddress = deviceAdapter.CommunicationSettings.Address as ICTDeviceAddress;
                            if (ctDeviceAddress != null)
                            {
                                // Sub-devices whose slot lookup returns -1 keep their old address.
                                int slotNumber = CommsAddressHelper.GetSlot(metaObjectStub);
                                if (slotNumber != -1)
                                {
                                    ctDeviceAddress.SetCTAddress(new CommsAddress(CommsAddress, slotNumber), Protocol);
                                }
                            }
                        }
                    }
                    finally
                    {
                        if (metaObject != null)
                        {
                            if (metaObject.IsToModify)
                            {
                                ObjectMgr.SetObject(metaObject, true, this);
                            }
                        }
                    }
                }
            }
        }
    }

    public class NullAddress : AddressViewModel
    {
        public NullAddress() : base(null)
        {
        }
    }

    public class RtuViewModel : AddressViewModel
    {
        /// <summary>
        /// Filled once in the constructor from ComPortHelper and not refreshed afterwards.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<ComPortInformation> Ports { get; private set; }
        public ComPortInformation ComPort
        {
            get
            {
                // Returns null when the stored port number matches none of the listed ports.
                return Ports.FirstOrDefault(p => p.PortNumber == Protocol.ComPort);
            }
            set
            {
                // Each setter returns early when the value is unchanged, so rebinding the same
                // value causes no device write.
                if (Protocol.ComPort == value.PortNumber) return;
                Protocol.ComPort = value.PortNumber;
                UpdateAddress();
                OnPropertyChanged("ComPort");
            }
        }

        public CommsServer.BaudRate.T_BAUD_RATE BaudRate
        {
            get { return Protocol.BaudRate; }
            set
            {
                if (Protocol.BaudRate == value) return;
                Protocol.BaudRate = value;
                UpdateAddress();
                OnPropertyChanged("BaudRate");
            }
        }

        public System.Collections.Generic.IEnumerable<CommsServer.BaudRate.T_BAUD_RATE> BaudRates
        {
            // Every member of the baud-rate enum, sorted by underlying value, for the template to
            // offer as choices.
            get { return Enum.GetValues(typeof (CommsServer.BaudRate.T_BAUD_RATE)).Cast<CommsServer.BaudRate.T_BAUD_RATE>(); }
        }

        public int Address
        {
            get { return CommsAddress.PrimaryAddressAsInteger; }
            set
            {
                if (CommsAddress.PrimaryAddressAsInteger == value) return;
                // A new address replaces the whole CommsAddress rather than editing the existing
                // one.
                CommsAddress = new CommsAddress(value, -1);
                UpdateAddress();
                OnPropertyChanged("Address");
            }
        }

        public RtuViewModel(IDeviceObject device) : base(device)
        {
            // Ports must be filled before the template reads ComPort, because ComPort searches
            // this list.
            Ports = new System.Collections.ObjectModel.ObservableCollection<ComPortInformation>(ComPortHelper.GetPorts());

            // A new address (null Protocol) or one stored as TCP is reset to the default RTU
            // protocol at address 1 and written to the device immediately.
            if (Protocol == null || Protocol.Value == CommsServer.Protocol.T_PROTOCOL.TCP)
            {
                Protocol = CommsServer.Protocol.DefaultRTUProtocol();
                CommsAddress = new CommsAddress(1, -1);
                UpdateAddress();
            }
        }
    }

    public class EthernetViewModel : AddressViewModel
    {
        public System.Net.IPAddress Address
        {
            get
            {
                return CommsAddress.IpAddress;
            }
            set
            {
                // The static Equals accepts null on either side, so a null address compares
                // without throwing.
                if (Equals(CommsAddress.IpAddress, value)) return;
                CommsAddress = new CommsAddress(value, -1);
                UpdateAddress();
                OnPropertyChanged("Address");
            }
        }

        public EthernetViewModel(IDeviceObject device) : base(device)
        {
            // A new address, or one stored as RTU, is reset to the Ethernet protocol with a fixed
            // IP address and written to the device immediately.
            if (Protocol == null || Protocol.Value == CommsServer.Protocol.T_PROTOCOL.RTU)
            {
                CommsAddress = new CommsAddress(System.Net.IPAddress.Parse("192.168.0.1"), -1);
                Protocol = CommsServer.Protocol.EthernetProtocol();
                UpdateAddress();
            }
        }
    }
}
