// Stand-in for the host platform: the dialog manager of the integrated visualization: its dialogs by name, and closing one.
namespace _3S.ElreVia.VisuGenerated
{
    public interface IDialogManagerBase
    {
        IVisualisationDialog GetDialog(string stName, object globalContext);

        void CloseDialog(IVisualisationDialog dialog, IVisuClientData clientData, object globalContext);
    }
}
