// Stand-in for the host platform: a cam segment of the second interface version.
namespace _3S.ElreVia.CAMObject
{
    public interface ICAMSegment2 : ICAMSegment
    {
    }
}
