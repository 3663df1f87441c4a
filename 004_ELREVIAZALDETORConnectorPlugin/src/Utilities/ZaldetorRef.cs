using System;
using System.ComponentModel.DataAnnotations;
using ELREVIA.ZALDETOR.Connector.Plugin.Extensions;
using ELREVIA.ZALDETOR.Connector.Plugin.Properties;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Utilities
{
    /// <remarks> fields must be public for the json serializer</remarks>
    public class ZaldetorRef : IZaldetorServerReference
    {
        /// <summary>
        /// The getter always returns the resource text and the setter discards input, so the
        /// warning is written to every saved file but never read back.
        /// </summary>
        public string Warning
        {
            get { return Resources.DoNotTamperWithCasrefFileWarning; }
            set { }
        }

        Uri _serverUrl;

        [Required]
        public Uri ServerUrl
        {
            get { return _serverUrl; }
            // A null URL is stored as null; any other value goes through CheckAndFixUrl, so a
            // loaded URL can differ from the one in the file.
            set { _serverUrl = (value == null) ? null : value.CheckAndFixUrl(); }
        }

        [Required]
        public long ProjectId { get; set; }

        public string ProjectName { get; set; }

        [Required]
        public long BaseCommit { get; set; }

        public string BaseCommitMessage { get; set; }

        [Required]
        public string BaseProjectHash { get; set; }

        /// <summary> This is here to make sure that when we load a ZaldetorRef and 
        /// tweak something to upgrade it, we'll keep keys that we don't know</summary>
        [JsonExtensionData]
        private System.Collections.Generic.IDictionary<string, JToken> _additionalData = new System.Collections.Generic.Dictionary<string, JToken>();
    }
}
