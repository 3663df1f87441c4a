/*
 * Name service lookups. Three requests choose what to resolve: all nodes, one device address or a
 * node name. Results come back as node lists, either in partial notifications or in the final
 * response. Both result types return an empty array instead of null when no list was set, so
 * callers can iterate without a check. Each node record describes a device together with its
 * gateway and runtime block drivers, and its enum fields are written to JSON as names.
 */
using System;
using System.Collections.Generic;
using ELREVIA.ZALDETOR.AutomationServerCommon.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway
{
    public abstract class NameServiceResolveRequest : NameServiceRequest<NameServiceResolveResponse>
    {
    }

    public class NameServiceResolveResponse : AbstractFinalResponse, INameServiceResolvePortion
    {
        /// <summary>
        /// Null until set. The getter then returns Array.Empty, which is fixed-size, so calling Add
        /// on the returned list throws NotSupportedException.
        /// </summary>
        private IList<ServerGatewayNodeInfo>? _nodeInfo;
        public IList<ServerGatewayNodeInfo> NodeInfo
        {
            get => _nodeInfo ?? Array.Empty<ServerGatewayNodeInfo>();
            set => _nodeInfo = value;
        }
    }
    public class NameServiceResolveNotification : AbstractPartialResponse, INameServiceResolvePortion
    {
        private IList<ServerGatewayNodeInfo>? _nodeInfo;
        public IList<ServerGatewayNodeInfo> NodeInfo
        {
            get => _nodeInfo ?? Array.Empty<ServerGatewayNodeInfo>();
            set => _nodeInfo = value;
        }
    }

    public class ServerGatewayNodeInfo
    {
        public DeviceType Type { get; set; }
        public uint Id { get; set; }
        /// <summary>
        /// null! assigns null, so these strings stay null until deserialization or a caller fills
        /// them.
        /// </summary>
        public string Version { get; set; } = null!;
        public string Address { get; set; } = null!;
        public string ParentAddress { get; set; } = null!;
        public string Name { get; set; } = null!;
        public string TypeName { get; set; } = null!;
        public string VendorName { get; set; } = null!;
        /// <summary>
        /// StringEnumConverter writes the member name, so renaming a BlockDriverType member changes
        /// the wire format.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public BlockDriverType BlockDriver { get; set; }
        public string BlockDriverAddress { get; set; } = null!;
        public string SerialNumber { get; set; } = null!;
        public uint RtsMaxChannels { get; set; }
        public uint Flags { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public TargetByteOrder ByteOrder { get; set; }
        public ushort GwRtsNsVersion { get; set; }
        public uint GwClientGwVersion { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public BlockDriverType GatewayBlockDriver { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public BlockDriverType RuntimeBlockDriver { get; set; }
        /// <summary>
        /// Nullable; Json.NET writes a byte array as a base64 string.
        /// </summary>
        public byte[]? OemData { get; set; }
    }

    /// <summary>
    /// Carries no criteria, so it asks for every node.
    /// </summary>
    public class ResolveAllRequest : NameServiceResolveRequest
    {
        public ResolveAllRequest() { } // model binding ctor
    }

    public class ResolveAddressRequest : NameServiceResolveRequest
    {
        public ResolveAddressRequest() { } // model binding ctor
        public ResolveAddressRequest(string deviceAddress) => DeviceAddress = deviceAddress;

        public string DeviceAddress { get; set; } = null!;
    }

    public class ResolveNameRequest : NameServiceResolveRequest
    {
        public ResolveNameRequest() { } // model binding ctor
        public ResolveNameRequest(string stNodeName, bool bFinishWithFirstNode)
        {
            StNodeName = stNodeName;
            BFinishWithFirstNode = bFinishWithFirstNode;
        }

        public string StNodeName { get; set; } = null!;
        public bool BFinishWithFirstNode { get; set; }
    }
}
