using System;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.Common
{
    /// <summary>
    /// The available blob compression methods.
    /// </summary>
    [Flags]
    public enum BlobCompression
    {
        /// <summary>
        /// No Compression
        /// </summary>
        None = 0,

        /// <summary>
        /// GZip compression.
        /// </summary>
        GZip = 1 << 0,

        /// <summary>
        /// The compression that new blobs are stored with.
        /// </summary>
        NewBlobCompression = GZip,
    }
}
