// Stand-in for the host platform: a dialog of the integrated visualization.
namespace _3S.ElreVia.VisuGenerated
{
    public interface IVisualisationDialog
    {
        void SetResult(short nResult, object globalContext);
    }
}
