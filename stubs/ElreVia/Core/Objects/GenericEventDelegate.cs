// Stand-in for the host platform: a handler of an object's named event.
using System.Xml;

namespace _3S.ElreVia.Core.Objects
{
    public delegate void GenericEventDelegate(XmlDocument eventData);
}
