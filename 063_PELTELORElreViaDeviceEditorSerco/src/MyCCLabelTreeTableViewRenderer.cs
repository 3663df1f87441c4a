/*
 * Draws the cells of the cross-communication table. A node's producer columns (below 3) turn red
 * when its CCProducerValid flag is false, and its consumer columns (3 and up) turn red when
 * CCConsumerValid is false. Text is faded when either the view or the node is read-only. A
 * read-only view also gets a translucent wash of its background colour over each cell's text area.
 */
using System.Drawing;
using _3S.ElreVia.Controls.Controls;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
	internal class MyCCLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		/// <summary>
		/// One shared instance without path ellipses, handed to every column in the SercosCCModel
		/// constructor.
		/// </summary>
		private static ITreeTableViewRenderer s_normalString = new MyCCLabelTreeTableViewRenderer(false);

		public MyCCLabelTreeTableViewRenderer(bool bPathEllipses) : base(bPathEllipses)  {}

        protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            CCNode ccnode = node.View.GetModelNode(node) as CCNode;
            if (ccnode != null && !ccnode.CCProducerValid && (nColumnIndex < 3))
            {
                // When read-only, the red hue is kept but lightened, so invalid cells still differ
                // from faded valid ones.
                if (node.View.ReadOnly || ccnode.ReadOnly)
                    return new SolidBrush(ControlPaint.LightLight(Color.Red));
                else return new SolidBrush(Color.Red);
            }
            else if (ccnode != null && !ccnode.CCConsumerValid && (nColumnIndex >= 3))
            {
                if (node.View.ReadOnly || ccnode.ReadOnly)
                    return new SolidBrush(ControlPaint.LightLight(Color.Red));
                else return new SolidBrush(Color.Red);
            }
            else
            {
                // ccnode is null when the model node is not a CCNode, so in that case only the
                // view's read-only flag is checked.
                if (node.View.ReadOnly || (ccnode != null && ccnode.ReadOnly))
                    return new SolidBrush(ControlPaint.LightLight(node.View.ForeColor));
                else return base.GetForeColorBrush(node, nColumnIndex);
            }
        }

        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            base.DrawCell(node, nColumnIndex, g);
            if (node.View.ReadOnly)
            {
                Rectangle boundRect = node.GetBounds(nColumnIndex, CellBoundsPortion.Text);
                // Alpha 160 of 255 paints the background colour mostly opaque over the text that
                // was just drawn, dimming it.
                using (Brush afterTransparentBrush = new SolidBrush(Color.FromArgb(160, node.View.BackColor)))
                    g.FillRectangle(afterTransparentBrush, boundRect.Left, boundRect.Top, boundRect.Width, boundRect.Height);
            }
        }

		public static ITreeTableViewRenderer NormalString
		{
			get { return s_normalString; }
		} 
	}
}
