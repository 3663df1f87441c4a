/*
 * Notification that a node's connection state changed, carrying the old and new state as enum
 * names in JSON, the node id, its versions and the server timestamp.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.Messages
{
    public class NodeConnectionStatusChangedNotification
    {
        public DateTime ServerTimestamp { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public ConnectionState NewState { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public ConnectionState OldState { get; set; }

        public long NodeId { get; set; }

        public string Version { get; set; }

        public string CoreVersion { get; set; }
    }
}
