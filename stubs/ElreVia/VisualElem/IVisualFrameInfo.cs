// Stand-in for the host platform: what a frame element shows: the names of the visualizations it contains, in order.
namespace _3S.ElreVia.VisualElem
{
    public interface IVisualFrameInfo
    {
        string[] ContainedVisualizations { get; }
    }
}
