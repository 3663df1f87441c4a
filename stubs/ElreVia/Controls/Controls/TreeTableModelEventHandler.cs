// Stand-in for the host platform: handles a change of a tree-table model.
namespace _3S.ElreVia.Controls.Controls
{
    public delegate void TreeTableModelEventHandler(object sender, TreeTableModelEventArgs e);
}
