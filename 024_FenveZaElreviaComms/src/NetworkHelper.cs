/*
 * Turns a discovered network node into a DeviceDetails record, and sends identify requests to
 * nodes. GetDeviceDetails has two routes. A DiscoveredDrive is mapped straight to a
 * vendor-combined DDF device id and returned without logging. Any other object is treated as a
 * scan device whose version summary gates the drive, option-module and CANopen branches, and that
 * result is logged. The shared instance is created lazily on first access through Singleton.
 */
using System;
using System.Linq;

using System.Reflection;
using System.IO;

using _3S.ElreVia;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Messages;

using FenveZa.CommsServer;
using FenveZa.Elrevia.Comms;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.Common.ElreviaTypes;
using FenveZa.MachineControlStudio.Common.Commands;
using FenveZa.Comms.DupMessages;
using FenveZa.MachineControlStudio.Common.Utils;
using FenveZa.Comms.Discovery;
using FenveZa.ElreVia.Comms.Properties;
using System.Globalization;

using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.ElreVia.Plugins.Common;

namespace FenveZa.ElreVia.Comms
{
    /// <summary>
    /// Singleton class that provides all network functionalities such as scanning, accessing information on devices etc
    /// </summary>
    [TypeGuid("{D21D5B82-9644-43B7-A38F-1BA8CE04FC68}")]
    public class NetworkHelper : INetworkHelper
    {
        #region Fields

        /// <summary>
        /// Backing field for Singleton and the only state the class holds; it stays null until
        /// Singleton is first read.
        /// </summary>
        private static NetworkHelper _helper;

        #endregion

        #region Properties

        /// <summary>
        /// Singleton instance of the scanner
        /// </summary>
        internal static NetworkHelper Singleton
        {
            get { return _helper ?? (_helper = new NetworkHelper()); }
        }

        #endregion

        #region Public methods

        public IDeviceDetails GetDeviceDetails(object scanDeviceObj)
        {
            // Direct drive route: vendor, address, interface IP and protocol are filled in first,
            // then Id, Type and Name are set from the drive's type and derivative.
            if (scanDeviceObj is DiscoveredDrive drive)
            {
                // The drive type/derivative will be used only when deciding the device id. This device id is used to get the folder which contains the DDF of the device
                // That means if we have the correct detailed type/device id in the parameter file, G600 family of drives will be supported correctly

                DeviceDetails driveDetails = new DeviceDetails
                {
                    Type = (uint)ProductType.UnknownDrive,
                    Vendor = "FenveZa",
                    Address = drive.Address,
                    InterfaceAddress = drive.InterfaceAddress?.IpAddress,
                    Protocol = drive.Protocol
                };

                // The flag is true only when DriveType is 0 and the derivative equals DC050. It is
                // passed on to the hardware-revision lookup.
                bool isDC050 = (drive.DriveType == 0 &&
                            drive.Derivative == (uint)Derivative.DC050);

                // A hardware revision is looked up only when DriveType is 0; otherwise null is
                // passed to the DDF number lookup.
                int? hardwareRev = drive.DriveType != 0
                    ? null
                    : DeviceHelper.DupCompatibilityHelper.GetHardwareRevisionRequired(
                        drive.Protocol, drive.Address, isDC050, true, out _);

                // Returns the DDF device number, and through the out parameter the product type
                // that replaces UnknownDrive.
                uint productTypeNum = DeviceHelper.GetDdfDeviceNumber(
                        drive.DriveType,
                        drive.Derivative, out uint type,
                        hardwareRev);
                // Converting the number to an invariant string and parsing it as ushort is a range
                // check. Any value above 65535, for example 70000, fails to parse, and an
                // ArgumentException is thrown with the number as its parameter name.
                if (!ushort.TryParse(productTypeNum.ToString(CultureInfo.InvariantCulture), out ushort ddfDeviceId))
                    throw new ArgumentException("Malformed device ID string - invalid device ID",
                                                 productTypeNum.ToString(CultureInfo.InvariantCulture));

                // OR-ing the 16-bit device number with the vendor identifier can only set bits in
                // the low 16 bits of the combined id.
                driveDetails.Id = new DeviceId(CTIdentifiers.FenveZaVendorID | ddfDeviceId);
                driveDetails.Type = type;
                driveDetails.Name = drive.DriveName;
                return driveDetails;
            }

            // Callers must pass either a DiscoveredDrive or an INetworkScanDevice. Any other
            // object becomes null here, and the property reads just below then throw.
            INetworkScanDevice scanDevice = scanDeviceObj as INetworkScanDevice;
            DeviceDetails device = new DeviceDetails()
            {
                Type = (uint)ProductType.UnknownDrive,
                Vendor = "FenveZa",
                Address = scanDevice.Address,
                Protocol = scanDevice.CommsDiscoveredNode.Protocol,
                InterfaceAddress = scanDevice.CommsDiscoveredNode.InterfaceAddress?.IpAddress,
            };

            // Get the version from the scanned device
            DeviceVersion version = null;
            // With an empty version summary, only the basic fields are set: version stays null,
            // and Name and Id are left unset. The record is still logged.
            if (!string.IsNullOrEmpty(scanDevice.VersionSummaryString))
            {
                version = DeviceVersion.ParseVersionSummary(scanDevice.VersionSummaryString);
                device.Name = scanDevice.DeviceName;

                // The drive, option-module and CANopen checks are independent ifs. An object
                // matching more than one has Type and Id overwritten by each later branch.
                if (scanDevice is INetworkScanDrive driveScanDevice)
                {
                    bool isDC050 = (driveScanDevice.CommsDiscoveredDrive.DriveType == 0 &&
                                driveScanDevice.CommsDiscoveredDrive.Derivative == (uint)Derivative.DC050);

                    // We want the hardware revision if it is safety (required) parameter, and so the parameter is set to true
                    int? hardwareRev = driveScanDevice.CommsDiscoveredDrive.DriveType != 0
                        ? null
                        : DeviceHelper.DupCompatibilityHelper.GetHardwareRevisionRequired(
                            scanDevice.CommsDiscoveredNode.Protocol, scanDevice.Address, isDC050, true, out _);

                    uint productTypeNum = DeviceHelper.GetDdfDeviceNumber(
                            driveScanDevice.CommsDiscoveredDrive.DriveType,
                            driveScanDevice.CommsDiscoveredDrive.Derivative, out uint type,
                            hardwareRev);
                    if (!ushort.TryParse(productTypeNum.ToString(CultureInfo.InvariantCulture), out ushort ddfDeviceId))
                        throw new ArgumentException("Malformed device ID string - invalid device ID",
                                                     productTypeNum.ToString(CultureInfo.InvariantCulture));

                    device.Id = new DeviceId(CTIdentifiers.FenveZaVendorID | ddfDeviceId);
                    device.Type = type;
                }

                // OptionId is always copied first, then the device id is chosen from the option id
                // or the version.
                if (scanDevice is INetworkScanOptionModule optionScanDevice)
                {
                    device.OptionId = optionScanDevice.OptionId;

                    // If device is an ECT Module , device ID is detection by the option ID
                    if (DeviceHelper.IsCommsOptionId(optionScanDevice.OptionId))
                    {
                        device.Type = (uint)ProductType.ECTModule;
                        // Comms option modules get a fixed type and a fixed device id whatever
                        // their version reports.
                        device.Id = DeviceId.Parse("1060 0001");
                    }
                    // Otherwise take the device ID from the device description ID of the scanned device, or from the option ID if it has none
                    else
                    {
                        // The parsed summary's device description id is preferred. Only when it is
                        // empty is an id derived from the option id, with the same ushort range
                        // check.
                        if (string.IsNullOrEmpty(version.DeviceDescriptionId))
                        {
                            uint productTypeNum = DeviceHelper.GetDdfIdForOption(optionScanDevice.OptionId, version);
                            if (!ushort.TryParse(productTypeNum.ToString(CultureInfo.InvariantCulture), out ushort ddfDeviceId))
                                throw new ArgumentException("Malformed device ID string - invalid device ID",
                                                             productTypeNum.ToString(CultureInfo.InvariantCulture));
                            device.Id = new DeviceId(CTIdentifiers.FenveZaVendorID | ddfDeviceId);
                        }
                        else
                        {
                            device.Id = DeviceId.Parse(version.DeviceDescriptionId);
                        }
                    }
                }

                if (scanDevice is INetworkScanCanOpenDevice canOpenScanDevice)
                {
                    // A device identifier of 0 means the device reported no type. Type and Id then
                    // change only if the summary names the specific DDF checked for below.
                    if (canOpenScanDevice.CommsDiscoveredCANOpenDevice.DeviceIdentifier == 0)
                    {
                        // There are some servodrives that do not have a device type ID set, so will have this ID set to 0
                        // For these drives, therefore set the correct Elrevia drive ID by looking at the reported device ID

                        string ddf = scanDevice.VersionSummaryString?.Split(';').FirstOrDefault(x => x.Contains("DDF="));
                        // The summary is split on ';' and the first segment containing "DDF=" is
                        // tested. If there is no such segment or it does not match, Type and Id
                        // keep their earlier values.
                        if (ddf != null && ddf.Contains("1060 2004"))
                        {
                            device.Type = (uint)ProductType.TSDFrameDSD;
                            device.Id = new DeviceId(0x10602004);
                        }
                    }
                    else
                    {
                        device.Type = canOpenScanDevice.CommsDiscoveredCANOpenDevice.DeviceTypeIdentifier;

                        // IDisk_Integrated devices are reported as TSDFrameDSD.
                        if (device.Type == (uint)ProductType.IDisk_Integrated)
                            device.Type = (uint)ProductType.TSDFrameDSD;

                        // For typed CANopen devices, the reported identifier is used directly as
                        // the device id, with no vendor combination.
                        device.Id = new DeviceId(canOpenScanDevice.CommsDiscoveredCANOpenDevice.DeviceIdentifier);
                    }
                }
            }

            LogDeviceDetails(device, version);
            return device;
        }

        /// <summary>
        /// Only RMP addresses are identified. A null address, any other protocol, or an address
        /// that yields no CommsAddress does nothing.
        /// </summary>
        public void Wink(ICTDeviceAddress address)
        {
            if (address != null && address.Protocol == Protocol.T_PROTOCOL.RMP)
            {
                CommsAddress commsAddress = address.CreateCommsAddress();
                if (commsAddress != null)
                {
                    try
                    {
                        // A new explorer is created and disposed for each request. Only
                        // ArgumentException is swallowed; other exceptions reach the caller.
                        using (NetworkExplorer explorer = new NetworkExplorer())
                            explorer.NodeIdentifyRequest(commsAddress.IpAddress);
                    }
                    catch (ArgumentException)
                    {
                        // This will be thrown when we try and Wink a TSD.
                    }
                }
            }
        }

        #endregion

        #region Private methods



        /// <summary>
        /// Writes to the gateway category, prefixing the full date and time unless includeDateTime
        /// is false. Every exception is swallowed, so a logging failure never reaches the caller.
        /// </summary>
        internal static void LogMessage(string strMessage, Severity severity = Severity.Information, bool includeDateTime = true)
        {
            try
            {
                var message = ComponentManager.Singleton.InstanceFactory.CreateInstance<ICTMessage>
                    (ObjectGuids.Mcs.MessageType, new NewestVersionConstraint());
                message.Text = includeDateTime ? DateTime.Now + " : " + strMessage : strMessage;
                message.Severity = severity;

                _3S.ElreVia.Core.SystemInstances.MessageStorage.AddMessage(CoreHelper.CreateMessageCategoryInstanceSafe(FenveZa.MachineControlStudio.Common.Guids.MessageCategoryGuids.Mcs.GatewayMessageCategory), message);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The address line is always written with a timestamp. The type, name and version lines
        /// follow as untimed Text entries, and each is written only when its value is present.
        /// </summary>
        internal static void LogDeviceDetails(DeviceDetails details, DeviceVersion version)
        {
            LogMessage(string.Format("Device found at {0}", details.Address), Severity.Information);
            if (!string.IsNullOrEmpty(details.ProductType))
                LogMessage(string.Format(Resources.NetworkExplorer_LogDeviceDetails_Type, details.ProductType), Severity.Text, false);
            // The name is skipped when it equals ProductType, so the same value is not logged
            // twice.
            if (!string.IsNullOrEmpty(details.Name) && details.ProductType != details.Name)
                LogMessage(string.Format(Resources.NetworkExplorer_LogDeviceDetails_Name, details.Name), Severity.Text, false);
            if (version != null)
                LogMessage(string.Format(Resources.NetworkExplorer_LogDeviceDetails_Version, version), Severity.Text, false);
        }
        #endregion
    }
}
