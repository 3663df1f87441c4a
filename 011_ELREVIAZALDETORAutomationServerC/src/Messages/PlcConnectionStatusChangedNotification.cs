/*
 * Notification that a PLC's connection state changed, carrying the old and new state as enum
 * names, the PLC and installation ids, state details, credential state, login name and session
 * GUID.
 */
using System;
using ELREVIA.ZALDETOR.AutomationServerCommon.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.Messages
{
    public class PlcConnectionStatusChangedNotification
    {
        public DateTime ServerTimestamp { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public ConnectionState NewState { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public ConnectionState OldState { get; set; }

        public long PlcId { get; set; }

        public long InstallationId { get; set; }

        public StateInformation StateInformation { get; set; }

        /// <summary>
        /// Left out of the JSON when null, so a notification without device details has no
        /// deviceInformation key.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
        public DeviceInfo DeviceInformation { get; set; }

        public CredentialState CredentialState { get; set; }

        public string LoggedInAs { get; set; }
        
        public Guid SessionGuid { get; set; }
    }
}
