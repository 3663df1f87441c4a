// Stand-in for the host platform: the dialog manager of the integrated visualization: its dialogs by name, and closing one.
namespace _3S.ElreVia.VisuGenerated
{
    public interface IDialogManagerBase
    {
        IVisualisationDialogIEC GetDialog(string stName, object globalContext);

        IDialogInterface GetClientInterface(IVisualisationDialogIEC dialog, IVisuClientData clientData, object globalContext);

        void OpenDialog(IVisualisationDialogIEC dialog, IVisuClientData clientData, bool bModal, _3S.ElreVia.ConvertedIECCode.IVisuStructSimpleRectangle position, object globalContext);

        void CloseDialog(IVisualisationDialog dialog, IVisuClientData clientData, object globalContext);
    }
}
