// Stand-in for the host platform: makes the trace objects a device's trace manager hands out.

namespace _3S.ElreVia.Core.Online
{
    public interface ITraceObjectFactory
    {
    }
}
