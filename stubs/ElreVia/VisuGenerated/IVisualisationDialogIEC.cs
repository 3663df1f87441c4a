// Stand-in for the host platform: a dialog of the integrated visualization as its IEC code sees it, with the interface its client fills.
namespace _3S.ElreVia.VisuGenerated
{
    public interface IVisualisationDialogIEC : IVisualisationDialog
    {
        void SetDialogInterface(IDialogInterface dialogInterface, object globalContext);
    }
}
