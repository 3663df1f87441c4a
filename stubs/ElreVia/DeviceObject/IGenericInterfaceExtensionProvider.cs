// Stand-in for the host platform: an object's functions that other plug-ins call by name, with
// their arguments and result as XML.
using System.Xml;

namespace _3S.ElreVia.DeviceObject
{
    public interface IGenericInterfaceExtensionProvider
    {
        bool IsFunctionAvailable(string stFunction);

        XmlDocument CallFunction(string stFunction, XmlDocument xmlParams);
    }
}
