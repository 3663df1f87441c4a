// Stand-in for the host platform: a node of the logical device tree.

namespace _3S.ElreVia.LogicObject
{
    public interface ISVNode
    {
    }
}
