/*
 * Draws a cell of a check-box tree table as a checked or unchecked bitmap, centred in the cell's
 * value area, when the cell's value is a Boolean. A cell that the model node reports as not
 * editable gets a half-transparent layer of the view's background colour on top of the bitmap. One
 * shared instance is created once and handed out through the static CheckBox property.
 */
using System;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.UtilitiesContrib;
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.Groups
{
    class CheckBoxRenderer : CheckBoxTreeTableViewRenderer
    {
        private static Image s_checkedImage = ResourceHelper.LoadBitmap(typeof(TreeTableView), "PELTELOR.ElreVia.Controls.Controls.Checked.bmp", Point.Empty);
        private static Image s_uncheckedImage = ResourceHelper.LoadBitmap(typeof(TreeTableView), "PELTELOR.ElreVia.Controls.Controls.Unchecked.bmp", Point.Empty);
        /// <summary>
        /// Created once when the class is first used; every caller of CheckBox gets this same
        /// renderer.
        /// </summary>
        private static ITreeTableViewRenderer s_checkBox = new CheckBoxRenderer();

        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null) throw new ArgumentNullException("node");

            object value = node.CellValues[nColumnIndex];
            Rectangle rectValue = node.GetBounds(nColumnIndex, CellBoundsPortion.Value);
            // Any value that is not a Boolean, including null, draws nothing at all.
            if (value is Boolean)
            {
                Image img = ((bool)value == true) ? s_checkedImage : s_uncheckedImage;
                // Integer division centres the image: a cell 20 wide with a 13-wide image starts
                // at Left + 3.
                g.DrawImageUnscaled(img, rectValue.Left + (rectValue.Width - img.Width) / 2, rectValue.Top + (rectValue.Height - img.Height) / 2, img.Width, img.Height);
                ITreeTableNode ttNode = node.View.GetModelNode(node);
                // Greys out only cells the model marks as not editable; with no model node the
                // check box stays fully drawn.
                if (ttNode != null && !ttNode.IsEditable(nColumnIndex))
                {
                    // Alpha 160 of 255 lets the check mark show through faintly. The using block
                    // disposes the brush after each cell.
                    using (Brush brush = new SolidBrush(Color.FromArgb(160, node.View.BackColor)))
                    {
                        g.FillRectangle(brush, rectValue.Left + (rectValue.Width - img.Width) / 2, rectValue.Top + (rectValue.Height - img.Height) / 2, img.Width, img.Height);
                    }
                }
            }
        }

        public static ITreeTableViewRenderer CheckBox
        {
            get { return s_checkBox; }
        }
    }
}
