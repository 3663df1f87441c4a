// Stand-in for the host platform: the custom XML items of a parameter.
namespace _3S.ElreVia.DeviceObject
{
    public interface ICustomItemList
    {
        int Count { get; }

        string this[int nIndex] { get; }
    }
}
