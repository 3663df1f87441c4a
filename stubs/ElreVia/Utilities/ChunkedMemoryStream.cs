// Stand-in for the host platform: a memory stream for large contents.
using System.IO;

namespace _3S.ElreVia.Utilities
{
    public class ChunkedMemoryStream : MemoryStream
    {
        public ChunkedMemoryStream()
        {
        }

        /// <summary>A stream to read the bytes.</summary>
        public ChunkedMemoryStream(byte[] rgData)
            : base(rgData)
        {
        }
    }
}
