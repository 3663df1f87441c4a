// Stand-in for the host platform: the components of a structured data element.
using System.Collections;

namespace _3S.ElreVia.DeviceObject
{
    public interface IDataElementCollection : IEnumerable
    {
        int Count { get; }

        IDataElement this[int nIndex] { get; }

        IDataElement this[string stIdentifier] { get; }

        bool Contains(string stIdentifier);
    }
}
