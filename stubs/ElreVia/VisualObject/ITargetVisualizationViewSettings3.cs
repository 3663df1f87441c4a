// Stand-in for the host platform: the target visualization's view settings: how the display is operated.
namespace _3S.ElreVia.VisualObject
{
    public interface ITargetVisualizationViewSettings3 : ITargetVisualizationViewSettings
    {
        eDefaultInputSetting ClientOperationType { get; }
    }
}
