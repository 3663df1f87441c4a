/*
 * Paints tree-table cells in colors taken from the model node behind each view node. When that
 * model node implements IColorableTreeTableViewNode, its BackColor and ForeColor are used;
 * otherwise the base renderer's brushes apply.
 */
using System.Drawing;
using _3S.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.VisualEditor
{
    public class ColorableLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        public static readonly ColorableLabelTreeTableViewRenderer Singleton = new ColorableLabelTreeTableViewRenderer();

        public ColorableLabelTreeTableViewRenderer()
            : base(false)
        {
        }


        protected override Brush GetBackColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            // Each call creates a new SolidBrush from the node's color rather than reusing a
            // cached brush.
            IColorableTreeTableViewNode iColorableNode = node.View.GetModelNode(node) as IColorableTreeTableViewNode;
            if (iColorableNode == null)
                return base.GetBackColorBrush(node, nColumnIndex);

            return new SolidBrush(iColorableNode.BackColor);
        }

        protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            // Same lookup as for the background, so one model node controls both colors of its
            // cells.
            IColorableTreeTableViewNode iColorableNode = node.View.GetModelNode(node) as IColorableTreeTableViewNode;
            if (iColorableNode == null)
                return base.GetForeColorBrush(node, nColumnIndex);

            return new SolidBrush(iColorableNode.ForeColor);
        }

    }
}
