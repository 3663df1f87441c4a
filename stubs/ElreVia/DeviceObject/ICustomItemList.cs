// Stand-in for the host platform: the custom XML items of a parameter.
namespace _3S.ElreVia.DeviceObject
{
    public interface ICustomItemList : System.Collections.IEnumerable
    {
        int Count { get; }

        ICustomItem this[int nIndex] { get; }
    }
}
