// Stand-in for the host platform: a target (target or web visualization) that the visualization is checked for.
namespace _3S.ElreVia.VisualObject
{
    public interface IAvailableTargetProvider
    {
    }
}
