// Stand-in for the host platform: the paint commands of an element drawn offline (no member of it is called here).
namespace _3S.ElreVia.VisualElem
{
    public interface IOfflinePaintCommandStream
    {
    }
}
