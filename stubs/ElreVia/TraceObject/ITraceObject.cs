// Stand-in for the host platform: a trace of an application.
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.TraceObject
{
    public interface ITraceObject : IObject
    {
    }
}
