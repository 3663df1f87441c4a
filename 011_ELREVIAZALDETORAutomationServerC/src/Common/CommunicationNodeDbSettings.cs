/*
 * Holds the gateway connection settings of a communication node in JSON form, with value equality
 * over its seven settings. Null-valued properties are left out on write, and unknown JSON fields
 * are kept through the inherited extension-data dictionary so they survive a round trip. The copy
 * constructor, Equals and GetHashCode each walk the same set of settings, so a new setting has to
 * be added to all three.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.Common
{
    using ELREVIA.ZALDETOR.AutomationServerCommon.Utils;

    using Newtonsoft.Json;

    [JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
    public sealed class CommunicationNodeDbSettings : AbstractObjectWithJsonExtensionData, IEquatable<CommunicationNodeDbSettings>
    {
        public const ushort DefaultPort = 1217;

        public const string DefaultDeviceName = "Tcp/Ip";

        public uint GatewayPort { get; set; } = 1217;

        public string GatewayDeviceName { get; set; } = DefaultDeviceName;

        /// <summary>
        /// Password (<see cref="string.Empty"/> means "no password")
        /// </summary>
        public string GatewayPassword { get; set; } = string.Empty;

        public CommunicationNodeDbSettings()
        {
        }

        public CommunicationNodeDbSettings(CommunicationNodeDbSettings oldSettings)
        {
            // Carries over the source's extra JSON fields; the setter stores the given dictionary
            // as it is, so both instances refer to the same one.
            AdditionalDataNewtonsoft = oldSettings.AdditionalDataNewtonsoft;

            ConnectionTimeoutOverride = oldSettings.ConnectionTimeoutOverride;
            PrimaryCertThumbprint = oldSettings.PrimaryCertThumbprint;
            SecondaryCertThumbprint = oldSettings.SecondaryCertThumbprint;
            GatewayAddress = oldSettings.GatewayAddress;
            GatewayDeviceName = oldSettings.GatewayDeviceName;
            GatewayPort = oldSettings.GatewayPort;
            GatewayPassword = oldSettings.GatewayPassword;
        }

        /// <summary>
        /// Optional timeout (seconds) override for the entity's global connection timeout (ConnectionTimeoutOverrideTs).
        /// </summary>
        /// <value>The connection timeout override.</value>
        public double? ConnectionTimeoutOverride { get; set; }

        /// <summary>
        /// Seconds-based view of ConnectionTimeoutOverride that is not serialized itself: a stored
        /// 30 reads back as 30 seconds, setting 1.5 minutes stores 90, and null clears the override
        /// in both directions.
        /// </summary>
        [JsonIgnore]
        public TimeSpan? ConnectionTimeoutOverrideTs
        {
            get
            {
                if (!ConnectionTimeoutOverride.HasValue)
                {
                    return null;
                }

                return TimeSpan.FromSeconds(ConnectionTimeoutOverride.Value);
            }

            set => ConnectionTimeoutOverride = value == null ? (double?)null : value.Value.TotalSeconds;
        }

        public string PrimaryCertThumbprint { get; set; }

        public string SecondaryCertThumbprint { get; set; }

        /// <summary>
        /// True when at least one of the two thumbprints has non-whitespace text.
        /// </summary>
        [JsonIgnore]
        public bool HasFingerprint => !string.IsNullOrWhiteSpace(PrimaryCertThumbprint) || !string.IsNullOrWhiteSpace(SecondaryCertThumbprint);

        public string GatewayAddress { get; set; }

        /// <summary>
        /// Gateway values count as present only with a non-zero port and a non-blank address; the
        /// device name and password are not checked.
        /// </summary>
        [JsonIgnore]
        public bool HasGatewayValues => GatewayPort != 0 && !string.IsNullOrWhiteSpace(GatewayAddress);

        public static bool Equals(CommunicationNodeDbSettings s1, CommunicationNodeDbSettings s2)
        {
            // Two nulls or the same instance are equal, while a null first argument with a
            // non-null second gives false.
            return ReferenceEquals(s1, s2) || (s1?.Equals(s2) ?? false);
        }

        /// <inheritdoc/>
        public bool Equals([AllowNull] CommunicationNodeDbSettings other)
        {
            // Compares the seven settings, strings ordinally; the extension-data fields take no
            // part in equality.
            return other != null &&
                other.ConnectionTimeoutOverride == ConnectionTimeoutOverride &&
                other.PrimaryCertThumbprint == PrimaryCertThumbprint &&
                other.SecondaryCertThumbprint == SecondaryCertThumbprint &&
                other.GatewayAddress == GatewayAddress &&
                other.GatewayDeviceName == GatewayDeviceName &&
                other.GatewayPort == GatewayPort &&
                other.GatewayPassword == GatewayPassword;
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            return obj is CommunicationNodeDbSettings config && Equals(config);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // Feeds the same seven settings that Equals compares into the combined hash.
            object[] values = new object[]
            {
                ConnectionTimeoutOverride,
                PrimaryCertThumbprint,
                SecondaryCertThumbprint,
                GatewayAddress,
                GatewayDeviceName,
                GatewayPort,
                GatewayPassword
            };

            return HashCodeUtils.Combine(values);
        }

        public static readonly Version MULTI_PARAMETER_MIN_VERSION = new Version(3, 5, 16, 0);
    }
}
