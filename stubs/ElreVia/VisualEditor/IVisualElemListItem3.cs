// Stand-in for the host platform: an item of the element list.
using System;

namespace _3S.ElreVia.VisualEditor
{
    public interface IVisualElemListItem3
    {
        /// <summary>The element is of the overall type rectangle.</summary>
        bool RectangleType { get; set; }
    }
}
