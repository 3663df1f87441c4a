// Stand-in for the host platform: a node of the device tree.

namespace _3S.ElreVia.LogicObject
{
    public interface ISVNode
    {
        int ProjectHandle { get; }

        System.Guid ObjectGuid { get; }

        System.Type ObjectType { get; }

        string Name { get; }
    }
}
