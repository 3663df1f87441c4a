// Stand-in for the host platform: an object that offers named functions and events to other plug-ins.
using System.Xml;

namespace _3S.ElreVia.Core.Objects
{
    public interface IGenericInterfaceExtensionProvider
    {
        void AttachToEvent(string stEvent, GenericEventDelegate callback);

        void DetachFromEvent(string stEvent, GenericEventDelegate callback);

        XmlDocument CallFunction(string stFunction, XmlDocument functionData);

        bool IsFunctionAvailable(string stFunction);

        void RaiseEvent(string stEvent, XmlDocument eventData);
    }
}
