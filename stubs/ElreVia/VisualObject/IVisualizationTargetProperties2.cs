// Stand-in for the host platform: the visualization's properties of the target device.
namespace _3S.ElreVia.VisualObject
{
    public interface IVisualizationTargetProperties2
    {
        _3S.ElreVia.VisualElem.IAvailableTargetConstraintsProvider AvailableTargetConstraints { get; }
    }
}
