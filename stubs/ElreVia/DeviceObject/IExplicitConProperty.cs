// Stand-in for the host platform: the property of an explicit connector's object: its module type.
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.DeviceObject
{
    public interface IExplicitConProperty : IObjectProperty
    {
        int ModuleType { get; }
    }
}
