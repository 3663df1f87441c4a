// Stand-in for the host platform: the answer of a device to a service request: its header and tags.

namespace _3S.ElreVia.Core.Online
{
    public interface IServiceReader
    {
        /// <summary>The tags of the answer, one after the other (foreach).</summary>
        IServiceTagEnumerator GetEnumerator();

        IServiceHeader Header { get; }

        /// <summary>The content after the header, as its bytes.</summary>
        byte[] GetContent();
    }
}
