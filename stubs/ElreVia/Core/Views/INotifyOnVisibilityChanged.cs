// Stand-in for the host platform: a view that the frame tells when its window is shown or hidden.
namespace _3S.ElreVia.Core.Views
{
    public interface INotifyOnVisibilityChanged
    {
        void OnVisibilityChanged(bool bVisible);
    }
}
