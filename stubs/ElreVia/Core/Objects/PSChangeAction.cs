// Stand-in for the host platform: what a change of the project structure did to a node.
namespace _3S.ElreVia.Core.Objects
{
    public enum PSChangeAction
    {
        Add,
        Remove,
        Modify
    }
}
