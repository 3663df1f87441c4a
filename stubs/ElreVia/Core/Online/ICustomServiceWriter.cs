// Stand-in for the host platform: a service request of a protocol of its own (not tagged), written by a plug-in.

namespace _3S.ElreVia.Core.Online
{
    public interface ICustomServiceWriter : IServiceWriter
    {
    }
}
