// Stand-in for the host platform: a view that offers tagged tool box items.
using System.Collections.Generic;

namespace _3S.ElreVia.ToolBox
{
    public interface IHasTagToolBoxItems
    {
        bool HasTagToolBoxItems { get; }

        IEnumerable<ITagToolBoxItem> GetTagToolBoxItemsWithPreferedImageSize(int iPreferedImageSize);
    }
}
