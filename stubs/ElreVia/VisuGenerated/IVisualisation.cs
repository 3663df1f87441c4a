// Stand-in for the host platform: a visualization of the integrated visualization.
namespace _3S.ElreVia.VisuGenerated
{
    public interface IVisualisation
    {
        string GetName(bool bWithNamespace, object globalContext);
    }
}
