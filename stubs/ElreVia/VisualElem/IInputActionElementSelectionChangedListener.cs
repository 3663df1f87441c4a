// Stand-in for the host platform: an input action told when the editor selects another element while its control is open.
namespace _3S.ElreVia.VisualElem
{
    public interface IInputActionElementSelectionChangedListener
    {
        void ElementSelectionChanged(IVisualElem elem, System.Windows.Forms.Control inputActionControl);
    }
}
