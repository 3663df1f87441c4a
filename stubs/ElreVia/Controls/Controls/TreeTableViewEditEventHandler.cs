// Stand-in for the host platform: the handler of a tree-table view's edit events.
namespace _3S.ElreVia.Controls.Controls
{
    public delegate void TreeTableViewEditEventHandler(object sender, TreeTableViewEditEventArgs e);
}
