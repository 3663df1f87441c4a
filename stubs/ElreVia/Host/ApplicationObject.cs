// Stand-in for the host platform: an application of a device.
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core.Components;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{4A3B2C1D-5E6F-4071-8293-A4B5C6D7E8F9}")]
    public class ApplicationObject : PlainObject, IApplicationObject
    {
    }
}
