// Stand-in for the host platform: the handler of the IntelliSense list's Done event.
namespace _3S.ElreVia.Controls.Controls
{
    public delegate void IntelliSenseEventHandler(object sender, IntelliSenseEventArgs e);
}
