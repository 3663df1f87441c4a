/*
 * Decorates another tree-table renderer for cells of a constant-with-optional-expression type.
 * Around each drawing and text conversion it puts replacement values, built from the node and the
 * stored type, onto the node's cell values, and afterwards clears them to null. Width and editable
 * area pass straight through, without replacement values.
 */
using _3S.ElreVia.PropertyView2;
using Drawing = System.Drawing;
using VisualElem = _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor.PropertyView2
{
    public class GenericPropertyViewRendererWrapperConstantWithOptionalExpression : ITreeTableViewRenderer
    {
        /// <summary>
        /// The renderer that every call is forwarded to; this class draws nothing itself.
        /// </summary>
        private ITreeTableViewRenderer _renderer;
        private VisualElem.ConstantWithOptionalExpressionType _type;

        public GenericPropertyViewRendererWrapperConstantWithOptionalExpression(ITreeTableViewRenderer renderer, VisualElem.ConstantWithOptionalExpressionType type)
        {
            _renderer = renderer;
            _type = type;
        }

        #region ITreeTableViewRenderer Members

        public void DrawCell(ITreeTableViewNode node, int nColumnIndex, Drawing.Graphics g)
        {
            // Replacement values are set only for the wrapped call and reset to null after it, so
            // other renderers of the same node see none.
            node.CellValues.ReplacementValues = Utilities.GetReplacementValues(node, _type);
            _renderer.DrawCell(node, nColumnIndex, g);
            node.CellValues.ReplacementValues = null;
        }

        public Drawing.Rectangle GetEditableArea(ITreeTableViewNode node, int nColumnIndex, Drawing.Graphics g)
        {
            return _renderer.GetEditableArea(node, nColumnIndex, g);
        }

        public int GetPreferredWidth(ITreeTableViewNode node, int nColumnIndex, Drawing.Graphics g)
        {
            return _renderer.GetPreferredWidth(node, nColumnIndex, g);
        }

        public string GetStringRepresentation(ITreeTableViewNode node, int nColumnIndex)
        {
            node.CellValues.ReplacementValues = Utilities.GetReplacementValues(node, _type);
            string ret = _renderer.GetStringRepresentation(node, nColumnIndex);
            node.CellValues.ReplacementValues = null;
            return ret;
        }

        #endregion ITreeTableViewRenderer Members
    }
}
