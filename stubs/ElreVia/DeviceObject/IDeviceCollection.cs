// Stand-in for the host platform: a list of device descriptions.
using System.Collections;

namespace _3S.ElreVia.DeviceObject
{
    public interface IDeviceCollection : ICollection
    {
    }
}
