/*
 * Mutable holder of a device's version, type, target id, core version, name and vendor, with a
 * short text form and a copy factory from any IDeviceIdentification.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.Common
{
    using System.Diagnostics.CodeAnalysis;

    public class DeviceIdentification : IDeviceIdentification
    {
        public string Version { get; set; } = string.Empty;
        public DeviceType Type { get; set; }
        public uint TargetId { get; set; }
        public string CoreVersion { get; set; }
        public string Name { get; set; }
        public string Vendor { get; set; }

        /// <summary>
        /// The doubled braces print literally, so TargetId 5 and Version 1.2 give
        /// DeviceIdentification:{5/Type/1.2}, with the enum name in the middle.
        /// </summary>
        public override string ToString()
        {
            return $"{nameof(DeviceIdentification)}:{{{TargetId}/{Type}/{Version}}}";
        }

        /// <summary>
        /// Copies all six members into a new instance; a null source gives null, which the
        /// attribute passes on to nullable analysis.
        /// </summary>
        [return: NotNullIfNotNull(nameof(other))]
        public static DeviceIdentification From(IDeviceIdentification other)
        {
            if (other != null)
            {
                return new DeviceIdentification()
                {
                    CoreVersion = other.CoreVersion,
                    Name = other.Name,
                    TargetId = other.TargetId,
                    Type = other.Type,
                    Vendor = other.Vendor,
                    Version = other.Version
                };
            }

            return null;
        }
    }
}
