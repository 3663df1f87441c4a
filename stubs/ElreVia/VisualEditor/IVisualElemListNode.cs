// Stand-in for the host platform: the element list's nodes.
using System;

namespace _3S.ElreVia.VisualEditor
{
    public interface IVisualElemListNode
    {
        IVisualElemListItem2 Item { get; set; }
        IVisualElemListNode ParentNode { get; set; }
        bool Selected { get; set; }
        void AppendChild(IVisualElemListNode node);
    }
}
