/*
 * Describes a device reached through a node: node name and address, target identity and versions,
 * buffer size, session id, byte order, channel count and an address list. Both enum properties are
 * written as their names rather than numbers, through StringEnumConverter.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.Messages
{
    public class DeviceInfo
    {
        public string NodeAddress { get; set; }

        public string NodeName { get; set; }
        
        public string TargetName { get; set; }
        
        public string TargetVendorName { get; set; }

        public string TargetVersion { get; set; }

        public uint TargetId { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public Common.DeviceType TargetType { get; set; }

        public uint BufferSize { get; set; }

        public uint DeviceSessionId { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public ByteOrder ByteOrder { get; set; }

        public string TargetSerialNumber { get; set; }

        public string TargetCoreVersion { get; set; }

        public uint TargetIdentFlags { get; set; }

        public ushort TargetChannels { get; set; }
        
        public IList<string> AddressList { get; set; }
    

        public override string ToString()
		{
			// Text form for logs, shaped like DeviceInfo(name@address: id ('target' 'version'
			// 'vendor') core: 'x' ser: 'y'); byte order, target type, buffer size, flags, channels
			// and the address list are left out.
			return $"DeviceInfo({NodeName}@{NodeAddress}: {TargetId} ('{TargetName}' '{TargetVersion}' '{TargetVendorName}') core: '{TargetCoreVersion}' ser: '{TargetSerialNumber}')";
		}
    }
}
