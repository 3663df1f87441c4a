// Stand-in for the host platform: a visualization that a frame of another visualization shows.
namespace _3S.ElreVia.VisualObject
{
    public interface IFrameVisualizationReferenceInfo
    {
    }
}
