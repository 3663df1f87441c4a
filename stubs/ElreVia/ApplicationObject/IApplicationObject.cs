// Stand-in for the host platform: an application (the PLC program) of a device.
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.ApplicationObject
{
    public interface IApplicationObject : IObject
    {
    }
}
