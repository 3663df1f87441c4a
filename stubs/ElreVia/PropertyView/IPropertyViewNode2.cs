// Stand-in for the host platform: a type of the visualization that the visual elements use.
using System;

namespace _3S.ElreVia.PropertyView
{
    public interface IPropertyViewNode2 : IPropertyViewNode
    {
        int ChildCount { get; }
        IPropertyViewNode GetChild(int nIndex);

        void RemoveAllChilds();
    }
}
