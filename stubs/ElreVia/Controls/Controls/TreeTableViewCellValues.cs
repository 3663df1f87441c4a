// Stand-in for the host platform: the values of a shown row's cells, read from its model row; replacement values, while
// set, stand in for the model's (a renderer or editor sets them around the call it hands on).
namespace _3S.ElreVia.Controls.Controls
{
    public class TreeTableViewCellValues
    {
        private readonly TreeTableViewNode _node;

        internal TreeTableViewCellValues(TreeTableViewNode node)
        {
            _node = node;
        }

        /// <summary>Per column, the value shown instead of the model's; a null entry keeps the model's.</summary>
        public object[] ReplacementValues { get; set; }

        public object this[int nColumnIndex]
            => ReplacementValues != null && nColumnIndex < ReplacementValues.Length && ReplacementValues[nColumnIndex] != null
                ? ReplacementValues[nColumnIndex]
                : _node.ModelNode.GetValue(nColumnIndex);

        /// <summary>The number of columns.</summary>
        public int Count => _node.View.Model?.ColumnCount ?? 0;
    }
}
