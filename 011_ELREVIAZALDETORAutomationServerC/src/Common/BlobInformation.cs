/*
 * Plain data describing a stored blob: name, compression, storage size, identifier, creation time
 * and a description. BlobDescription keeps Kind and OriginalFileName as properties and collects
 * every other JSON field in a private extension dictionary, so such fields survive being read and
 * written back.
 */
using System;
using System.Collections.Generic;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.Common
{
    public class BlobInformation
    {
        public string Name { get; set; }
        public BlobCompression Compression { get; set; }
        public long StorageSize { get; set; }
        public string BlobId { get; set; }
        public DateTime Created { get; set; }

        public BlobDescription Description { get; set; }
    }

    public class BlobDescription
    {
        public string Kind { get; set; }

        public string OriginalFileName { get; set; }

        [Newtonsoft.Json.JsonExtensionData]
        private IDictionary<string, Newtonsoft.Json.Linq.JToken> _additionalData = new Dictionary<string, Newtonsoft.Json.Linq.JToken>();

        // additional data (e.g. AdvancedTextSource
        // for CDS: Kind = AdvancedTextSource; AdditionalData.filePath set to original path of project
    }
}
