// Stand-in for the host platform: a dialog manager that opens a dialog at a position for the element that called it.
namespace _3S.ElreVia.VisuGenerated
{
    public interface IDialogManagerSupportsCallingElement
    {
        void OpenDialog4(IVisualisationDialogIEC dialog, IVisuClientData clientData, bool bModal, _3S.ElreVia.ConvertedIECCode.IVisuStructSimpleRectangle position, object optionalData, long lFlags, _3S.ElreVia.ConvertedIECCode.IVisualElementIEC callingElement, object globalContext);
    }
}
