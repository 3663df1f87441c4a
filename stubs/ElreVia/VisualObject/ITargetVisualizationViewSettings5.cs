// Stand-in for the host platform: the target visualization's (or the manager's) view settings: the background filled.
namespace _3S.ElreVia.VisualObject
{
    public interface ITargetVisualizationViewSettings5
    {
        bool FillBackground { get; }
    }
}
