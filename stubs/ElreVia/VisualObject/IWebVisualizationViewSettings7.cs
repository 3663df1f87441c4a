// Stand-in for the host platform: the web visualization's view settings: the background filled.
namespace _3S.ElreVia.VisualObject
{
    public interface IWebVisualizationViewSettings7 : IWebVisualizationViewSettings6
    {
        bool FillBackground { get; }
    }
}
