// Stand-in for the host platform: how a field is copied when a generic object is cloned.
namespace _3S.ElreVia.Core.Objects
{
    public enum DuplicationMethod
    {
        Plain,
        Copy,
        Reference,
        Deep,
        New,
        Guid,
        Shallow,
        DeepCopy,
        None,
        Recreate,
        ShallowDuplicate,
        Normal,
        Child
    }
}
