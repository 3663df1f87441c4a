// Stand-in for the host platform: the web visualization's view settings: isotropic scaling.
namespace _3S.ElreVia.VisualObject
{
    public interface IWebVisualizationViewSettings4 : IWebVisualizationViewSettings3
    {
        bool ScaleTypeIsotropic { get; }
    }
}
