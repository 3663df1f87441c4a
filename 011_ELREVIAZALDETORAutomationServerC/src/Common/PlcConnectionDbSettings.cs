/*
 * Holds how a PLC is reached: address, host name, device name and a port that defaults to 11740.
 * Null properties are left out of the JSON, and unknown fields are kept by the inherited extension
 * data. Equality and hashing cover the same four settings as the copy constructor, so a new
 * setting belongs in all three.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.Common
{
    using ELREVIA.ZALDETOR.AutomationServerCommon.Utils;

    using Newtonsoft.Json;

    using System;
    
    [JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
    public sealed class PlcConnectionDbSettings : AbstractObjectWithJsonExtensionData, IEquatable<PlcConnectionDbSettings>
    {
        public const uint DEFAULT_PORT = 11740;

        public const uint MAX_PORT = 65353;

        public uint Port { get; set; } = DEFAULT_PORT;

        public PlcConnectionDbSettings()
        {
        }

        public PlcConnectionDbSettings(PlcConnectionDbSettings oldSettings)
        {
            // Passes the source's extra JSON fields on by reference, so both objects hold the same
            // dictionary.
            AdditionalDataNewtonsoft = oldSettings.AdditionalDataNewtonsoft;

            Address = oldSettings.Address;
            Port = oldSettings.Port;
            HostName = oldSettings.HostName;
            DeviceName = oldSettings.DeviceName;
        }

        public string Address { get; set; }

        public string DeviceName { get; set; }

        public string HostName { get; set; }

        public static bool Equals(PlcConnectionDbSettings s1, PlcConnectionDbSettings s2)
        {
            return ReferenceEquals(s1, s2) || (s1?.Equals(s2) ?? false);
        }

        /// <inheritdoc/>
        public bool Equals(PlcConnectionDbSettings other)
        {
            // Extension-data fields are ignored, and strings compare ordinally, so host names that
            // differ only in case are not equal.
            return other != null &&
                other.Address == Address &&
                other.DeviceName == DeviceName &&
                other.HostName == HostName &&
                other.Port == Port;
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            return obj is PlcConnectionDbSettings config && Equals(config);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // Feeds the same four settings that Equals compares into the hash.
            object[] values = new object[]
            {
                Address,
                DeviceName,
                HostName,
                Port
            };

            return HashCodeUtils.Combine(values);
        }
    }
}
