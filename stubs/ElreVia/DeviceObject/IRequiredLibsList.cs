// Stand-in for the host platform: the libraries a device's description requires (IRequiredLib items).
using System.Collections;

namespace _3S.ElreVia.DeviceObject
{
    public interface IRequiredLibsList : ICollection
    {
    }
}
