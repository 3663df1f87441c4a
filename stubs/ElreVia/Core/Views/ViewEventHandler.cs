// Stand-in for the host platform: handler of the frame's view events.
namespace _3S.ElreVia.Core.Views
{
    public delegate void ViewEventHandler(object sender, ViewEventArgs e);
}
