// Stand-in for the host platform: one version of the CustomItemList interface: items found by name, added, removed.
namespace _3S.ElreVia.DeviceObject
{
    public interface ICustomItemList2 : ICustomItemList
    {
        /// <summary>The indexes of the items whose element has the name.</summary>
        int[] FindCustomItems(string stName);

        /// <summary>Adds the item's XML at the index (-1: at the end).</summary>
        void Add(string stXml, int nIndex);

        void RemoveAt(int nIndex);

        void Clear();
    }
}
