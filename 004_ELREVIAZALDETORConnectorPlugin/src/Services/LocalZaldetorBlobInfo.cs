/*
 * Validated pairing of an existing raw file, an optional existing compressed copy and a
 * 64-character content hash. The constructor rejects a bad argument by throwing, and
 * CompressionPaysOff tells whether the compressed copy is smaller.
 */
using System;
using System.IO;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
    public class LocalZaldetorBlobInfo
    {
        public LocalZaldetorBlobInfo(FileInfo raw, FileInfo compressed, string contentHash)
        {
            if (raw == null)
            {
                throw new ArgumentNullException(nameof(raw));
            }

            if (!raw.Exists)
            {
                throw new ArgumentException($@"File {raw} does not exist!", nameof(raw));
            }

            // A null compressed file is allowed and only checked for existence when given.
            if (compressed != null && !compressed.Exists)
            {
                throw new ArgumentException($@"File {compressed} does not exist!", nameof(compressed));
            }

            if (contentHash == null) 
            {
                throw new ArgumentNullException(nameof(contentHash));
            }

            // Only the length is checked, not which characters the hash contains.
            if (string.IsNullOrEmpty(contentHash) || contentHash.Length != 64)
            {
                throw new ArgumentException("Invalid content hash: " + contentHash, nameof(contentHash));
            }

            Raw = raw;
            Compressed = compressed;
            ContentHash = contentHash;
        }

        public FileInfo Raw { get; }

        public FileInfo Compressed { get; }

        public string ContentHash { get; }

        /// <summary>
        /// Compares byte lengths: a 1000-byte raw file with a 400-byte compressed copy gives true,
        /// while equal sizes or no compressed copy give false.
        /// </summary>
        public bool CompressionPaysOff => Compressed != null && Compressed.Length < Raw.Length;
    }
}
