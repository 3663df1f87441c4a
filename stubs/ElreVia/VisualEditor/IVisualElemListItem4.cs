// Stand-in for the host platform: an item of the element list.
using System;

namespace _3S.ElreVia.VisualEditor
{
    public interface IVisualElemListItem4
    {
        /// <summary>The element's place in its container's tab order (1 the first); null: not in the tab order.</summary>
        int? TabOrder { get; set; }
    }
}
