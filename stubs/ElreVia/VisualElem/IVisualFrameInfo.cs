// Stand-in for the host platform: what a frame element shows: the visualizations it references.
namespace _3S.ElreVia.VisualElem
{
    public interface IVisualFrameInfo
    {
        /// <summary>The names of the referenced visualizations, in the frame's order.</summary>
        string[] ContainedVisualizations { get; }
    }
}
