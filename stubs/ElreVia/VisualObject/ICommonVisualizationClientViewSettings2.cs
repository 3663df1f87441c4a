// Stand-in for the host platform: a client's view settings: anti-aliased drawing.
namespace _3S.ElreVia.VisualObject
{
    public interface ICommonVisualizationClientViewSettings2 : ICommonVisualizationClientViewSettings
    {
        bool AntiAliasing { get; }
    }
}
