// Stand-in for the host platform: the element list's nodes.
using System;

namespace _3S.ElreVia.VisualEditor
{
    public interface IVisualElemListNodeItemFactory
    {
        IVisualElemListItem2 CreateVisualElemListItem();
        IVisualElemListNode CreateVisualElemListNode();
    }
}
