// Stand-in for the host platform: a visual element interface.
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface IComplexInput4
    {
        /// <summary>The property node that shows the type node with the id; null: none.</summary>
        _3S.ElreVia.PropertyView.IPropertyViewNode GetPropertyViewNode(long lTypeNodeId);
    }
}
