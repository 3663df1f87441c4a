// Stand-in for the host platform: where a focused row of a tree-table view is scrolled to.
namespace _3S.ElreVia.Controls.Controls
{
    public enum VisibilityMode
    {
        Visible,
        Center,
    }
}
