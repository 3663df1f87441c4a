// Stand-in for the host platform: a connector that provides IO and names its device's object.
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.DeviceObject
{
    public interface IIoProvider2 : IIoProvider
    {
    }
}
