// Stand-in for the host platform: the target visualization's view settings: isotropic scaling.
namespace _3S.ElreVia.VisualObject
{
    public interface ITargetVisualizationViewSettings4 : ITargetVisualizationViewSettings
    {
        bool ScaleTypeIsotropic { get; }
    }
}
