using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Storage;
using _3S.ElreVia.DeviceObject;
using FenveZa.CommsServer;
using FenveZa.OfflineCyclicData.Links.Mappings;
using System;
using System.Net;


namespace FenveZa.OfflineCyclicData.Devices
{
    /// <summary>
    /// A drive that takes part in cyclic links. It is archived with the project and cloned, so
    /// every property must survive both.
    /// </summary>
    public interface ILinkDevice : IObject, IGenericObject, IArchivable, ICloneable, IComparable, ILanguageModelProvider
    {
        bool Enabled { get; set; }

        bool EthernetEnabled { get;  }

        string FullDevicePathName { get; }
        
        CommsAddress Address { get; }

        Protocol Protocol { get; }

        /// <summary>
        /// Gets or sets the rt interface address.
        /// </summary>
        /// <value>
        /// The rt interface address.
        /// </value>
        IPAddress RtInterfaceAddress { get; set; }

        /// <summary>
        /// Gets or sets the mode.
        /// </summary>
        /// <value>
        /// The mode.
        /// </value>
        GatewayMode GatewayMode { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [VLAN enabled].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [VLAN enabled]; otherwise, <c>false</c>.
        /// </value>
        bool VlanEnabled { get; set; }

        /// <summary>
        /// Gets the prefered sync master.
        /// </summary>
        /// <value>
        /// The prefered sync master.
        /// </value>
        PreferredSyncMaster PreferedSyncMaster { get; set; }

        /// <summary>
        /// Clock domain of the sync master, held in a single byte.
        /// </summary>
        byte MasterClockDomain { get; set; }

        /// <summary>
        /// Gets or sets the sync stable window.
        /// </summary>
        /// <value>
        /// The sync stable window.
        /// </value>
        uint SyncStableWindow { get; set; }

        /// <summary>
        /// Gets or sets the jitter threshold.
        /// </summary>
        /// <value>
        /// The jitter threshold.
        /// </value>
        uint JitterThreshold { get; set; }

        /// <summary>
        /// Fixed per-device limits that decide which mappings, modes and pools are offered.
        /// </summary>
        ILinkDeviceCapabilities DeviceCapabilities { get; }

        /// <summary>
        /// Generates a CRC-32 that is tied to the device, but not its version. This is written to ecmp files to detect
        /// whether they've been opened on another device.
        /// </summary>
        uint GenerateDeviceCrc32();
    }

    /// <summary>
    /// Feature flags and limits of a device type. Callers check these before offering a mapping
    /// kind or download path.
    /// </summary>
    public interface ILinkDeviceCapabilities
    {
        bool SupportBlockParameterMappings { get; }

        bool SupportsParameterMappings { get; }

        /// <summary>
        /// Gets a value indicating whether this instance can support CAN open index mappings.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can support CAN open index mappings; otherwise, <c>false</c>.
        /// </value>
        bool SupportCanOpenIndexMappings { get; }

        /// <summary>
        /// Gets a value indicating whether this instance can support iec object mappings.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can support iec object mappings; otherwise, <c>false</c>.
        /// </value>
        bool SupportsIecObjectMappings { get; }

        /// <summary>
        /// Gets a value indicating whether [supports startup lists].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [supports startup lists]; otherwise, <c>false</c>.
        /// </value>
        bool SupportsStartupLists { get; }

        /// <summary>
        /// Gets a value indicating whether [supports events].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [supports events]; otherwise, <c>false</c>.
        /// </value>
        bool SupportsEventRaising { get; }   

        /// <summary>
        /// Gets the motion engine cycle time in ms.
        /// </summary>
        long MotionEngineCycleTime { get; }

        /// <summary>
        /// Gets the minimum firmware version supported by the device.
        /// </summary>
        /// <value>
        /// The minimum firmware version.
        /// </value>
        Version MinFirmwareVersion { get; }

        /// <summary>
        /// Gets the maximum messages per second supported by the device.
        /// </summary>
        /// <value>
        /// The maximum messages per second.
        /// </value>
        int MaxMessagesPerSecond { get; }

        /// <summary>
        /// Gets the upper normal MPS limit above which synchronisation might be a problem.
        /// </summary>
        int UpperNormalMpsLimit { get; }

        /// <summary>
        /// Download Mode
        /// </summary>
        DownloadMode DownloadMode { get; }

        /// <summary>
        /// Gets the maximum allowed multicast addresses as per the device.
        /// </summary>
        int MaxAllowedMulticastAddresses { get; }

        /// <summary>
        /// Gets a value indicating whether gateway configuration is enabled or not.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [supports gateway configuration]; otherwise, <c>false</c>.
        /// </value>
        bool SupportsGatewayConfiguration { get; }

        /// <summary>
        /// Does this device automatically generate the 'Automatic' global variable list for mapping.
        /// </summary>
        bool AutoGvlGeneration { get; }

        /// <summary>
        /// Limits differ by link class, so sync and non-sync links are checked against separate
        /// sets.
        /// </summary>
        ILinkCapabilities NonSyncCapabilities { get; }

        ILinkCapabilities SyncCapabilities { get; }
    }
}
