// Stand-in for the host platform: the web visualization's view settings: how the client is operated.
namespace _3S.ElreVia.VisualObject
{
    public interface IWebVisualizationViewSettings3 : IWebVisualizationViewSettings
    {
        eDefaultInputSetting ClientOperationType { get; }
    }
}
