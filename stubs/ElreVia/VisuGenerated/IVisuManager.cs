// Stand-in for the host platform: the visualization manager of the integrated visualization.
namespace _3S.ElreVia.VisuGenerated
{
    public interface IVisuManager
    {
        IDialogManagerBase GetDialogManagerBase(object globalContext);

        IFrameManagerBase GetFrameManagerBase(object globalContext);
    }
}
