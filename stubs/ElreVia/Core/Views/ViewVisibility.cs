// Stand-in for the host platform: whether a view's window is shown.
namespace _3S.ElreVia.Core.Views
{
    public enum ViewVisibility
    {
        Shown,
        Hidden,
        Closed,
    }
}
