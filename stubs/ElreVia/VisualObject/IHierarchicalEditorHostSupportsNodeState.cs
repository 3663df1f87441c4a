// Stand-in for the host platform: an interface editor's host that keeps which of its nodes are expanded
// (their ids) while the editor is reloaded.
using System.Collections.Generic;

namespace _3S.ElreVia.VisualObject
{
    public interface IHierarchicalEditorHostSupportsNodeState
    {
        List<long> GetStoredHierarcicalNodeStates();
    }
}
