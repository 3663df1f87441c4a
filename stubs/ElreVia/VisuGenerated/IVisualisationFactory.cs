// Stand-in for the host platform: makes the converted code's visualizations.
namespace _3S.ElreVia.VisuGenerated
{
    public interface IVisualisationFactory
    {
    }
}
