// Stand-in for the host platform: the required libraries of a device's description, kept in a list.
using System.Collections.Generic;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.Host
{
    public class RequiredLibsList : List<IRequiredLib4>, IRequiredLibsList2
    {
    }
}
