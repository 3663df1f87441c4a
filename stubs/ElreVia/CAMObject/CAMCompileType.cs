// Stand-in for the host platform: the form a cam is compiled into.
namespace _3S.ElreVia.CAMObject
{
    public enum CAMCompileType
    {
        Polynomial,
        PointTable,
    }
}
