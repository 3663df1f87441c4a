// Stand-in for the host platform: a client's (or the manager's) view settings: dialogs scaled like the visualization.
namespace _3S.ElreVia.VisualObject
{
    public interface ICommonVisualizationClientViewSettings5
    {
        bool UseScalingOptionsForDialogs { get; }
    }
}
