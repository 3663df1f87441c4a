// Stand-in for the host platform: called before the frame shows a view.
namespace _3S.ElreVia.Core.Views
{
    public delegate void ViewCancelEventHandler(object sender, ViewCancelEventArgs e);
}
