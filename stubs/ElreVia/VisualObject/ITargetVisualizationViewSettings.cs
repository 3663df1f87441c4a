// Stand-in for the host platform: the view settings of the target visualization.
namespace _3S.ElreVia.VisualObject
{
    public interface ITargetVisualizationViewSettings : ICommonVisualizationClientViewSettings
    {
    }
}
