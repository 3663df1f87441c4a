// Stand-in for the host platform: which part of a cell of the second property view's tree-table view.
namespace _3S.ElreVia.PropertyView2
{
    public enum CellBoundsPortion
    {
        Cell,
        Text,
        ValueRectangle,
    }
}
