// Stand-in for the host platform: the answer of a device to a service request: its header and tags.

namespace _3S.ElreVia.Core.Online
{
    public interface IServiceReader : System.Collections.Generic.IEnumerable<IServiceTagReader>
    {
        IServiceHeader Header { get; }
    }
}
