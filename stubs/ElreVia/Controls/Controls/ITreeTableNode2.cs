// Stand-in for the host platform: a tree-table row that gives a tool tip per cell.
namespace _3S.ElreVia.Controls.Controls
{
    public interface ITreeTableNode2 : ITreeTableNode
    {
        /// <summary>The tool tip of the cell; null for none.</summary>
        string GetToolTipText(int nColumnIndex);
    }
}
