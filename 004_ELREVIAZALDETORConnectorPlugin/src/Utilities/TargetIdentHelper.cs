/*
 * Reads a device's target identification over an online connection and converts packed version
 * numbers. GetTargetIdent checks the device and the calling thread, builds a GetTargetIdent
 * request with one data tag in the Device command group, runs it, and fills a TargetIdentification
 * from the reply tags it recognizes. The private enums give the group, command, tag and error
 * codes used in that exchange. ReadIPAddress, ToVersion and ToUint convert raw reply values, and
 * ToUint is the inverse of ToVersion. Instance exposes GetTargetIdent through ITargetIdentHelper
 * for code that takes the helper as an interface.
 */
namespace ELREVIA.ZALDETOR.Connector.Plugin.Utilities
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using _3S.ElreVia.Core.Online;
    using System.Text;
    using _3S.ElreVia.Core;
    using System.Net;
    using Plugin.Properties;
    using ELREVIA.ZALDETOR.AutomationServerCommon.Common;

    internal static class TargetIdentHelper
    {
        /// <summary>
        /// Command group ids used as the first argument of CreateService. Each request group has a
        /// Resp constant under the same name, and GetTargetIdent addresses the Device group.
        /// </summary>
        private static class CommandGroups
        {
            // Groups from GUIDsTypes.h
            public const UInt16 Device = 0x01;
            public const UInt16 DeviceResp = 0x81;
            public const UInt16 Application = 0x02;
            public const UInt16 ApplicationResp = 0x82;
            public const UInt16 Monitoring = 0x03;
            public const UInt16 MonitoringResp = 0x83;
            public const UInt16 Visualization = 0x04;
            public const UInt16 VisualizationResp = 0x84;
            public const UInt16 Log = 0x05;
            public const UInt16 LogResp = 0x85;
            public const UInt16 Settings = 0x06;
            public const UInt16 SettingsResp = 0x86;
            public const UInt16 EtherCat = 0x07;
            public const UInt16 EtherCatResp = 0x87;
            public const UInt16 FileTransfer = 0x08;
            public const UInt16 FileTransferResp = 0x88;
            public const UInt16 UserAndRightsManagement = 0x0C;
            public const UInt16 UserAndRightsManagementResp = 0x8C;
            public const UInt16 TraceManager = 0x0F;
            public const UInt16 TraceManagerResp = 0x8F;
            public const UInt16 PLCShell = 0x11;
            public const UInt16 PLCShellResp = 0x811;
            public const UInt16 Monitoring2 = 0x1B;
            public const UInt16 Monitoring2Resp = 0x9B;
            public const UInt16 X509CertAgent = 0x22;
            public const UInt16 X509CertAgentResp = 0xA2;
        }

        /// <summary>
        /// Command ids within the Device group (0x01). GetTargetIdent sends the GetTargetIdent
        /// value as the second CreateService argument.
        /// </summary>
        private enum DeviceCommands : ushort
        {
            // Device Group ID 0x01
            // GUIDsErrors.h

            /// <summary>
            /// read target identification
            /// </summary>
            GetTargetIdent = 0x0001,
            /// <summary>
            /// login
            /// </summary>
            Login = 0x0002,
            /// <summary>
            /// logout
            /// </summary>
            Logout = 0x0003,
            /// <summary>
            /// restart
            /// </summary>
            ResetOrigin = 0x0004,
            /// <summary>
            /// echo service
            /// </summary>
            EchoService = 0x0005,
            /// <summary>
            /// set the debug state on the device: start-reset-power failure-download
            /// </summary>
            SetOperatingMode = 0x0006,
            /// <summary>
            /// Read state start- reset- power failure- download
            /// </summary>
            GetOperatingMode = 0x0007,
            // interactive login
            /// <summary>
            /// interactive login
            /// </summary>
            InteractiveLogin = 0x0008
        }

        /// <summary>
        /// Tag ids found in the reply. GetTargetIdent casts each rx.TagId to this enum and matches
        /// the listed values; a tag with any other id falls through the switch unread.
        /// </summary>
        private enum DeviceGetTargetIdTags : uint
        {
            // Device Group ID 0x01
            // GUIDsErrors.h
            // Groups from GUIDsErrors.h

            // Command 1
            NotSupported = 0xFF7F, /* <<<< NOT DOCUMENTED BUT RETURNED BY CLIENTS */
            Identification = 0x0001, // PERSIST/PROP
            DeviceName = 0x0002, //  PERSIST/PROP
            VendorName = 0x0003, //  OLD_PERSIST/PROP
            NodeName = 0x0004, //  OLD_PERSIST/PROP
            Reply = 0x0005, //  TAG
            RuntimeVersion = 0x0006,
            Flags = 0x0007,  // System File and Resume flag "PERSIST|PROP"
            NumChannels = 0x0008, /* only for manager */
            /// <summary>
            /// since 2.5.0.0
            /// </summary>
            SerialNumber = 0x0009, // CPU Serialnumber OLD_PERSIST |REPLY
            /// <summary>
            /// since V 2.1.5.0
            /// </summary>
            IpAddrInfo = 0x000A
        }

        /// <summary>
        /// Status codes carried by the Reply tag. GetTargetIdent tests only for Ok and otherwise
        /// puts the code into its error message.
        /// </summary>
        private enum ERROR // Errors from GUIDsErrors.h
        {
            /* general errors */
            Ok = 0x00,
            Failed = 0x01,
            Parameter = 0x02,
            NotInitialized = 0x03,
            Version = 0x04,
            Timeout = 0x05,
            NoBuffer = 0x06,
            //	pending and numpending mix errors and return values
            Pending = 0x0A,
            NumPending = 0x0B,
            NotImplemented = 0x0C,
            InvalidId = 0x0D,
            Overflow = 0x0E,
            BufferSize = 0x0F,
            NoObject = 0x10,
            NoMemory = 0x11,
            Duplicate = 0x12,
            MemoryOverwrite = 0x13,
            InvalidHandle = 0x14,
            EndOfObject = 0x15,
            NoChange = 0x16,
            InvalidInterface = 0x17,
            NotSupported = 0x18,
            NoAccessRights = 0x19,
            OutOfLimits = 0x1A,
            EntriesRemaining = 0x1B,
            InvalidSessionId = 0x1C,
            Exception = 0x1D,
            SignatureMismatch = 0x1E,
            VersionMismatch = 0x1F,
            TypeMismatch = 0x20,
            IdMismatch = 0x21,
            OperationDenied = 0x27,
            SecurityChecksFailed = 0x39,
            InvalidSequence = 0x3A,
            TooManyRetries = 0x3D,
            AlignmentError = 0x3E,
            PasswordChangeRequired = 0x3F,
            /* communication service */
            NetFailed = 0x100,
            NetNotConnected = 0x101,
            NetMsgSize = 0x102,
            NetNoRoute = 0x103,
            NetTimeout = 0x104,
            NetPkgInvalid = 0x105,
            NetProtocolid = 0x106,
            SvcPkgInvalid = 0x120,
            ClntPkgInvalid = 0x140,
            /* communication handler	server */
            CHSChInvalid = 0x181,
            CHSTimeout = 0x182,
            CHSProtocol = 0x183,
            CHSChecksum = 0x184,
            CHSModeHost = 0x185,
            CHSModePeer = 0x186,
            CHSNumChannels = 0x187,
            CHSClosed = 0x188,
            CHSMessageSize = 0x189,
            CHSNotServer = 0x190,
            /* communication handler	client */
            CHCChInvalid = 0x1A1,
            CHCTimeout = 0x1A2,
            CHCProtocol = 0x1A3,
            CHCChecksum = 0x1A4,
            CHCModeHost = 0x1A5,
            CHCModePeer = 0x1A6,
            CHCNumChannels = 0x1A7,
            CHCClosed = 0x1A8,
            CHCMessagesize = 0x1A9,
            CHCNoChBuffer = 0x1AA,
            /* communication gateway */
            GWInvalidPkg = 0x1C0,
            GWProtocol = 0x1C1,
            GWVersion = 0x1C2,
            GWNoAuthmodule = 0x1C3,
            GWUnknownCmd = 0x1C4,
            GWReqCanceled = 0x1C5,
            GWReqUnknown = 0x1C6,
            GWCancelFailed = 0x1C7,
            GWInvalidConn = 0x1C8,
            /* level 7 dispatcher */
            L7TagMissing = 0x300,
            L7UnknownCmdGrp = 0x301,
            L7UnknownCmd = 0x302,
            /* CmpApp error codes */
            AppExists = 0x500,
            AppNotCreated = 0x501,
            AppInvalidSessionid = 0x502,
            AppInvalidDataId = 0x503,
            AppNotLoaded = 0x504,
            AppNoSessionId = 0x505,
            AppUnresolvedReference = 0x506,
            AppSignatureMismatch = 0x507,
            AppLoadRetainDataFailed = 0x508,
            AppCreateBootprojectFailed = 0x50C,
            AppBPConditionTooComplex = 0x50D,
            AppBPBreakpointNotSet = 0x50E,
            AppBPInterpCodeTooComplex = 0x50F,
            AppCreateBootprojectFailedDiskFull = 0x510,
            AppLoadingCIntegrationModulesFailed = 0x511,
            AppSignatureMissing = 0x514,
            AppDecryptionFailed = 0x515,
            AppEncryptionMissing = 0x516,
            AppEncryptionAndSignatureMissing = 0x517,
            AppBPBreakpointNotDeleted = 0x518,
            /* TLS errors */
            TLS_INTERNAL = 0x600,
            TLS_RAND_NOT_INIT = 0x601,
            TLS_IO_CONNECTION_CLOSED = 0x610,
            TLS_IO_RETRY = 0x611,
            TLS_IO_SYSTEM = 0x612,
            TLS_CERT_INVALID = 0x620,
            TLS_CERT_SELFSIGNED = 0x621,
            TLS_CERT_EXPIRED = 0x622,
            ERR_CERT_MISSING = 0x736,
            ERR_CERT_UNTRUSTED = 0x722
        };

        /// <summary>
        /// Forwards ITargetIdentHelper.GetTargetIdent to the static extension method below.
        /// </summary>
        internal static readonly ITargetIdentHelper Instance = new TargetIdentHelperImpl();

        private sealed class TargetIdentHelperImpl : ITargetIdentHelper
        {
            TargetIdentification ITargetIdentHelper.GetTargetIdent(IOnlineDevice device)
            {
                return TargetIdentHelper.GetTargetIdent(device);
            }
        }

        /// <param name="device">The device which is interrogated for the target ident, it must be connected to a real device.</param>
        /// <returns>The target ident object; never null.</returns>
        /// <exception cref="InvalidOperationException">if the device returns an error.</exception>
        /// <exception cref="ArgumentNullException"></exception>
        internal static TargetIdentification GetTargetIdent(this IOnlineDevice device)
        {
            // This must run first. It throws for a null or disconnected device and checks the
            // calling thread before any service is created.
            EnsureDeviceConnectedAndPrimaryThread(device);

            // Fields whose tag never arrives keep their defaults, so a reply without
            // RuntimeVersion or IpAddrInfo leaves those properties unset.
            var result = new TargetIdentification();

            var wtx = device.CreateService(CommandGroups.Device, (UInt16)DeviceCommands.GetTargetIdent);
            // The request carries data tag 1, aligned by ContentAlignment.Align40 and filled with
            // three zero UInt32 values, twelve bytes in all.
            var fill = ((IComplexNodeWriter) wtx).AddDataTag(1, ContentAlignment.Align40); // see WN_TARGET_IDENTIFICATION
            fill.Write(UInt32.MinValue);
            fill.Write(UInt32.MinValue);
            fill.Write(UInt32.MinValue);

            // Tags are handled in the order the device sends them. A failing Reply tag throws even
            // if identification tags were already read into result.
            foreach (var rx in device.ExecuteService(wtx))
            {
                switch ((DeviceGetTargetIdTags)rx.TagId)
                {
                    // With this tag the device signals that it does not support the command.
                    case DeviceGetTargetIdTags.NotSupported:
                        throw new InvalidOperationException(Resources.GetTargetIdentificationNotSupportedError);
                    case DeviceGetTargetIdTags.Reply:
                        var err = (ERROR)rx.ReadUShort();
                        if (err != ERROR.Ok)
                        {
                            // Formatting the enum puts its name into the message, for example
                            // Timeout for code 0x05; a code not defined in ERROR shows as its
                            // number.
                            throw new InvalidOperationException(string.Format(Resources.GetTargetIdentificationFailedErrorCodeMessage, err));
                        }
                        break;

                    case DeviceGetTargetIdTags.Identification:
                        // The three reads must stay in this order: device type, target id, then
                        // the packed version decoded by ToVersion.
                        result.Type = (DeviceType)rx.ReadUInt();
                        result.TargetID = rx.ReadUInt();
                        result.Version = rx.ReadUInt().ToVersion();
                        break;

                    case DeviceGetTargetIdTags.DeviceName:
                        // Each name tag starts with a UInt32 length that is skipped, followed by a
                        // UTF-16 string read with Encoding.Unicode.
                        rx.ReadUInt(); // length, not needed
                        result.Name = rx.ReadString(Encoding.Unicode);
                        break;

                    case DeviceGetTargetIdTags.VendorName:
                        rx.ReadUInt(); // length, not needed
                        result.Vendor = rx.ReadString(Encoding.Unicode);
                        break;

                    case DeviceGetTargetIdTags.NodeName:
                        rx.ReadUInt(); // length, not needed
                        result.NodeName = rx.ReadString(Encoding.Unicode);
                        break;
                    case DeviceGetTargetIdTags.RuntimeVersion:
                        uint value = rx.ReadUInt();

                        // A zero runtime version means none is given. Skipping it keeps ToVersion
                        // from getting the value its assertion rejects.
                        if (value > 0)
                        {
                            result.RuntimeCoreVersion = value.ToVersion();
                        }
                        break;

                    case DeviceGetTargetIdTags.Flags:
                        result.Flags = (TargetIdentFlags)rx.ReadUInt();
                        break;
                    case DeviceGetTargetIdTags.NumChannels:
                        result.NumChannels = rx.ReadUShort();
                        break;

                    // The serial number comes as a UInt16 length, which is skipped, then ASCII
                    // text. After Trim, an empty, blank or null string is stored as null, so
                    // callers test SerialNumber for null rather than for empty.
                    case DeviceGetTargetIdTags.SerialNumber:
                        {
                            // Action taken from DeviceCommands.cpp

                            // read length, NOT USED
                            // NOTE: this seems to be nonsense as the length of the value is given by the tag size
                            rx.ReadUShort();

                            //read ascii serial number
                            var serial = rx.ReadString(Encoding.ASCII)?.Trim();

                            //remove spaces( BUG in driver V2.5.0.0) set serial number = 0
                            if (string.IsNullOrWhiteSpace(serial))
                            {
                                result.SerialNumber = null;
                            }
                            else
                            {
                                result.SerialNumber = serial;
                            }
                        }
                        break;

                    case DeviceGetTargetIdTags.IpAddrInfo:
                        {
                            // The entry count is a UInt16, so a tag holds at most 65535 address
                            // pairs.
                            int entryCount = rx.ReadUShort();

                            // The list is created only on the first IpAddrInfo tag, so a second
                            // such tag appends to it. A tag with zero entries still leaves an
                            // empty list.
                            if (result.IPAddresses == null)
                            {
                                result.IPAddresses = new List<IPAddressAndNetmask>();
                            }

                            for (int i = 0; i < entryCount; i++)
                            {
                                // Each entry is an address followed by its netmask, both read by
                                // ReadIPAddress.
                                var ipAddress = rx.ReadIPAddress();
                                var netmask = rx.ReadIPAddress();
                                result.IPAddresses.Add(new IPAddressAndNetmask(ipAddress, netmask));
                            }
                        }
                        break;
                }
            }

            return result;
        }

        internal static IPAddress ReadIPAddress(this IServiceTagReader reader)
        {
            // On a little-endian host, HostToNetworkOrder reverses the bytes into the layout
            // IPAddress(long) expects, and the mask drops the sign extension of a negative int.
            // For example, a read of 0xC0A80001 becomes 0x0100A8C0, which is 192.168.0.1.
            return new IPAddress(IPAddress.HostToNetworkOrder(reader.ReadInt()) & 0x00000000ffffffffL);
        }

        /// <summary>
        /// Implicit ensures.
        /// </summary>
        /// <param name="device"></param>
        /// <exception cref="InvalidOperationException">if <paramref name="device"/> is not connected.</exception>
        /// <exception cref="ArgumentNullException"></exception>
        internal static void EnsureDeviceConnectedAndPrimaryThread(IOnlineDevice device)
        {
            // The checks run in this order so that a null device fails with ArgumentNullException
            // before the thread check. IsConnected is read only after SyncCtx.EnsurePrimaryThread
            // has returned.
            if (device == null) { throw new ArgumentNullException(nameof(device)); }
            SyncCtx.EnsurePrimaryThread();
            if (!device.IsConnected) { throw new InvalidOperationException(Resources.OnlineDeviceIsNotConnected); }
        }

        /// <summary>
        /// Unpacks one byte per component, most significant first: 0x03050A01 gives 3.5.10.1. The
        /// assertion against zero holds in debug builds only; in other builds zero yields 0.0.0.0.
        /// </summary>
        internal static Version ToVersion(this uint value)
        {
            Debug.Assert(value != 0);
            return new Version(
                (int) ((value >> 24) & 0xff),
                (int) ((value >> 16) & 0xff),
                (int) ((value >>  8) & 0xff),
                (int) ((value >>  0) & 0xff)
                );
        }

        public static uint ToUint(this System.Version version)
        {
            if (version == null) { throw new ArgumentNullException("version"); }

            // Version reports -1 for an unset Build or Revision, so a two-part version such as 3.5
            // is rejected here, as are components above 255.
            if (version.Major > 255 || version.Major < 0 ||
                version.Minor > 255 || version.Minor < 0 ||
                version.Build > 255 || version.Build < 0 ||
                version.Revision > 255 || version.Revision < 0)
            {
                throw new OverflowException(string.Format("Each version component must be in the range 0-255: {0}", version));
            }

            return (uint)(
                version.Major << 24 |
                version.Minor << 16 |
                version.Build << 8 |
                version.Revision
                );
        }
    }
}
