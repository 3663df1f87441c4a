// Stand-in for the host platform: an element of a visualization.
namespace _3S.ElreVia.VisualElem
{
    public interface IVisualElem
    {
        string TypeName { get; }
    }
}
