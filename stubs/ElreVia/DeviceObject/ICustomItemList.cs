// Stand-in for the host platform: the custom XML items of a parameter: by index their XML, enumerated
// as ICustomItem.
namespace _3S.ElreVia.DeviceObject
{
    public interface ICustomItemList : System.Collections.IEnumerable
    {
        int Count { get; }

        string this[int nIndex] { get; }
    }
}
