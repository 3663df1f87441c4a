// Stand-in for the host platform: the parameters a frame passes to a visualization it references.
namespace _3S.ElreVia.VisualElem
{
    public interface IVisualFrameReferenceParameters
    {
        /// <summary>The node of the referenced visualization.</summary>
        IVisualizationNode VisualizationNode { get; }
    }
}
