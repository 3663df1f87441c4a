/*
 * Configures the network scan dialog, points the discovery service at a filter file and a device
 * data provider, and marks discovered devices against drives already in the open project. The
 * constructor captures the project's top-level drives once. ShowDialog stores the lookup mode,
 * runs the selection check over every top-level device, then shows the dialog. The dialog's
 * CheckDevice event runs the same check for devices it reports later. Editing settings runs the
 * options command and asks for a rescan when the settings hash changes.
 */
#region Usings

using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using static _3S.ElreVia.Core.SystemInstances;
using _3S.ElreVia.DeviceObject;
using FenveZa.Comms.Discovery;
using FenveZa.Comms.UI;
using FenveZa.CommsServer;
using FenveZa.ElreVia.Comms;
using FenveZa.ElreVia.Plugins.Common.Data;
using FenveZa.MachineControlStudio.Common.ExtensionMethods;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.NetworkScanner.Data;
using System;
using System.Collections.Generic;
using System.Linq;

#endregion Usings

namespace FenveZa.MachineControlStudio.NetworkScanner
{
    [TypeGuid("{4E94A9AB-7653-4A02-B70B-7CBF143817FF}")]
    public class NetworkScanner : INetworkScanner, IDisposable
    {
        #region Private Fields

        /// <summary>
        /// Owned by this instance; the constructor subscribes its CheckDevice and OnEditSettings
        /// events.
        /// </summary>
        private NetworkScannerDialog _scannerDialog;
        /// <summary>
        /// The Where filter is deferred, so each enumeration re-applies it to the sequence
        /// FindAllObjects returned at construction.
        /// </summary>
        private IEnumerable<IDeviceObject> _projectdrives;
        /// <summary>
        /// Holds the enum default until ShowDialog sets it; the CheckDevice handler reads it too.
        /// </summary>
        private ProjectLookupMode _projectlookup;

        #endregion Private Fields

        #region Public Constructors

        public NetworkScanner()
        {
            _scannerDialog = new NetworkScannerDialog()
            {
                AllowSettingsToBeChanged = true,
                AutoStart = true,
                DiscoverySettings = NetworkScannerOptionsHelper.NetworkScannerSettings,
                SelectionMode = NetworkScannerSelectionMode.MultiSelect,
                AllowAcceptBeforeDiscoveryEnds = true,
                IgnoreUnreachableDevices = false,
                Title = "Network Scan",
                UiMode = NetworkScannerUiMode.Full,
                Icon = Properties.Resources.NetworkScanner.ToImageSource(),
                SettingsButtonText = "Options",
                ShowDetailsSection = true,
                AllowAddressConfigAlways = true
            };

            // The dialog raises CheckDevice per device, so newly found devices get the same
            // project lookup as those checked in ShowDialog.
            _scannerDialog.CheckDevice += new EventHandler<DeviceCheckEventArgs>((sender, args) => CheckDeviceSelection(args.Device));

            // Get the categories loaded for displaying the device icons.
            var classificationXmlPath = AdditionalDeviceDataManager.GetFilePath(string.Empty, "Discovery");

            // The filter file and data provider are set only when a path was found and a discovery
            // service exists.
            if (!string.IsNullOrEmpty(classificationXmlPath) && DiscoveryManager.DiscoveryService != null)
            {
                DiscoveryManager.DiscoveryService.DiscoveryFilterFile = classificationXmlPath;
                DiscoveryManager.DiscoveryService.SetDeviceDataProvider(new DeviceDataProvider());
            }

            _scannerDialog.OnEditSettings += _scannerDialog_OnEditSettings;

            //This ensures that the dialog performs an initial scan if nothing is currently discovered.
            _scannerDialog.AutoStart = !_scannerDialog.TopLevelDiscoveredDevices.Any();

            // Runs after the dialog is configured; the result feeds every CheckDeviceSelection
            // call.
            _projectdrives = GetCtProjectDrives();
        }

        #endregion Public Constructors

        #region Protected Methods

        public IList<INetworkScanDrive> DiscoveredDrives => _scannerDialog.DiscoveredDrives;
        public IList<INetworkScanCanOpenDevice> DiscoveredCanDevices => _scannerDialog.DiscoveredCanDevices;

        public IList<INetworkScanDevice> TopLevelDiscoveredDevices => _scannerDialog.TopLevelDiscoveredDevices;

        public INetworkScannerDialog BaseDialog => _scannerDialog;

        /// <summary>
        /// Detaches the settings handler from the dialog.
        /// </summary>
        public void Dispose()
        {
            if (_scannerDialog != null)
                _scannerDialog.OnEditSettings -= _scannerDialog_OnEditSettings;
        }

        /// <summary>
        /// Shows the current INetworkScannerDialog window.
        /// </summary>
        /// <param name="owner">the handle of the owner window.</param>
        /// <returns>true if user has accepted settings and changed settings else false.</returns>
        public bool ShowDialog(IntPtr owner, ProjectLookupMode projectlookup)
        {
            // Stored before the loop because CheckDeviceSelection reads this field rather than
            // taking the mode as an argument.
            _projectlookup = projectlookup;

            if (_projectlookup != ProjectLookupMode.NoDeviceAddressLookup)
                foreach (INetworkScanDevice di in _scannerDialog.TopLevelDiscoveredDevices)
                    CheckDeviceSelection(di);

            return _scannerDialog.ShowDialog(owner);
        }

        /// <summary>
        /// Clears the status and selects the device, then compares it with each project drive.
        /// Example: a drive whose address and protocol equal the device's gets "Found in project"
        /// when ShowProjectDeviceName is set, and is deselected when DeselectProjectDevices is set.
        /// </summary>
        private void CheckDeviceSelection(INetworkScanDevice device)
        {
            if (_projectlookup == ProjectLookupMode.NoDeviceAddressLookup)
                return;

            CommsAddress devAddress = null;
            Protocol devProtocol = null;

            device.StatusText = string.Empty;
            device.IsSelected = true;

            if (_projectdrives != null)
            {
                foreach (IDeviceObject d in _projectdrives)
                {
                    if (d.CommunicationSettings.Address is ICTDeviceAddress ctdev)
                    {
                        devAddress = ctdev.CreateCommsAddress();
                        devProtocol = ctdev.CreateCommsProtocol();
                    }

                    // Static Equals tolerates nulls on either side and otherwise uses the types'
                    // own Equals.
                    if (Equals(device.Address, devAddress) && Equals(device.CommsDiscoveredNode.Protocol, devProtocol))
                    {
                        if (_projectlookup.HasFlag(ProjectLookupMode.ShowProjectDeviceName))
                        {
                            // A name the device already reports is kept; the project name fills in
                            // only an empty one.
                            if (string.IsNullOrEmpty(device.DeviceName))
                                device.DeviceName = d.MetaObject.Name;

                            device.StatusText = "Found in project";
                        }

                        device.IsSelected = !_projectlookup.HasFlag(ProjectLookupMode.DeselectProjectDevices);
                        // The first matching drive decides the result; later drives are not
                        // checked.
                        break;
                    }
                }
            }
        }

        private void _scannerDialog_OnEditSettings(object sender, EditDiscoverySettingsEventArg e)
        {
            // Open the options dialog to ask the user to change his/her settings
            // and store the current settings.
            if (Engine.CommandManager.GetCommand(CommandGuids.Elrevia.OptionsCommand) is ICommand cmd)
            {
                // The hash is captured before the options run so a change can be detected
                // afterwards; a hash of -1 always forces a rescan.
                var hash = NetworkScannerOptionsHelper.NetworkScannerSettingsHash;

                // This identifier matches the TypeGuid of NetworkScannerOptionEditor, so the
                // options command opens the scanner's own page.
                cmd.ExecuteBatch(new[] { "{7FCE83BF-DD5F-4F22-86C7-58A1C396F0E0}" });

                e.Settings = NetworkScannerOptionsHelper.NetworkScannerSettings;
                e.Rescan = hash == -1 || hash != NetworkScannerOptionsHelper.NetworkScannerSettingsHash;
            }
        }

        #endregion Protected Methods

        #region Private Methods

        private IEnumerable<IDeviceObject> GetCtProjectDrives()
        {
            // Only root objects (no parent) with CT device addresses count as project drives.
            return ProjectHelper.FindAllObjects<IDeviceObject>()
                   .Where(d => d.MetaObject != null && d.MetaObject.ParentObjectGuid == Guid.Empty
                        && d.CommunicationSettings != null && d.CommunicationSettings.Address is ICTDeviceAddress);
        }
        #endregion Private Methods
    }
}
