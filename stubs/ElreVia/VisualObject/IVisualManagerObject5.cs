// Stand-in for the host platform: one version of the visual manager.
namespace _3S.ElreVia.VisualObject
{
    public interface IVisualManagerObject5 : IVisualManagerObject
    {
    }
}
