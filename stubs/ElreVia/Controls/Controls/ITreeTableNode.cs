// Stand-in for the host platform: one row of a tree-table model, with its cells and child rows.
namespace _3S.ElreVia.Controls.Controls
{
    public interface ITreeTableNode
    {
        int ChildCount { get; }

        bool HasChildren { get; }

        /// <summary>Null for a root row.</summary>
        ITreeTableNode Parent { get; }

        ITreeTableNode GetChild(int nIndex);

        int GetIndex(ITreeTableNode node);

        object GetValue(int nColumnIndex);

        void SetValue(int nColumnIndex, object value);

        bool IsEditable(int nColumnIndex);

        void SwapChildren(int nIndex1, int nIndex2);
    }
}
