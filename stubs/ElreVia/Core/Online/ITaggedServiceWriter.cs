// Stand-in for the host platform: a service request to a device, written as tags.

namespace _3S.ElreVia.Core.Online
{
    public interface ITaggedServiceWriter : IComplexNodeWriter, IServiceWriter
    {
    }
}
