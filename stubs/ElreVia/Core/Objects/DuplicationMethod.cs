// Stand-in for the host platform: the ways a field is copied when its object is duplicated.
namespace _3S.ElreVia.Core.Objects
{
    public enum DuplicationMethod
    {
        Deep
    }
}
