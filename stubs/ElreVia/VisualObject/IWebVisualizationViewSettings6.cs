// Stand-in for the host platform: the web visualization's view settings: the browser's touch events handled.
namespace _3S.ElreVia.VisualObject
{
    public interface IWebVisualizationViewSettings6 : IWebVisualizationViewSettings4
    {
        bool HandleTouchEvents { get; }
    }
}
