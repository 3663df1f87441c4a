// Stand-in for the host platform: an object that the project compare can merge.
namespace _3S.ElreVia.Core.Objects
{
    public interface IMergeableObject
    {
    }
}
