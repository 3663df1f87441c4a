/*
 * Draws tree-table cells so that a node's state can be seen. Text cells are dimmed when the view
 * or the node (through INode.ReadOnly) is read-only, or when the column cannot be edited, and they
 * are tinted red when the node reports an error. Check-box cells draw a checked or unchecked
 * bitmap centred in the cell and apply the same dimming over the image. Each renderer exposes one
 * shared static instance, which SercosModulInitConfigModel passes when it adds its columns.
 */
using System;
using System.Windows.Forms;

using _3S.ElreVia;
using _3S.ElreVia.Controls;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.UtilitiesContrib;
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// This label renderer treats node as disabled, if either the node or the view is marked read-only.
    /// </summary>
    class MyLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        public MyLabelTreeTableViewRenderer(bool bPathEllipses)
            : base(bPathEllipses)
        {
        }

        /// <summary>
        /// One shared instance without path ellipses is handed to every text column, so it must
        /// hold no per-cell state.
        /// </summary>
        static private ITreeTableViewRenderer s_normalString = new MyLabelTreeTableViewRenderer(false) ;
        static public ITreeTableViewRenderer NormalString { get { return s_normalString; } }

        /// <summary>
        /// Read-only takes priority over a non-editable column: such text gets the lighter
        /// LightLight tint, and the milder Light tint is checked only after that.
        /// </summary>
        protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            INode aNode = node.View.GetModelNode(node) as INode;

            if (node.View.ReadOnly || (aNode != null && aNode.ReadOnly))
                return new SolidBrush(ControlPaint.LightLight(node.View.ForeColor));
            else if (!node.View.IsColumnEditable(nColumnIndex))
                return new SolidBrush(ControlPaint.Light(node.View.ForeColor));
            else return base.GetForeColorBrush(node, nColumnIndex);
        }

        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            // The base class draws the cell first, so the translucent fills below cover its
            // content.
            base.DrawCell(node, nColumnIndex, g);

            INode aNode = node.View.GetModelNode(node) as INode;

            // Alpha 160 gives a heavy veil for read-only cells and alpha 20 a faint one for
            // non-editable columns. A read-only cell in a non-editable column gets both.
            if (node.View.ReadOnly || (aNode != null && aNode.ReadOnly))
            {
                Rectangle rect = node.GetBounds(nColumnIndex, CellBoundsPortion.ContentOnly);
                using (Brush brush = new SolidBrush(Color.FromArgb(160, node.View.BackColor)))
                {
                    g.FillRectangle(brush, rect.Left, rect.Top, rect.Width, rect.Height);
                }
            }
            if (!node.View.IsColumnEditable(nColumnIndex))
            {
                Rectangle rect = node.GetBounds(nColumnIndex, CellBoundsPortion.ContentOnly);
                using (Brush brush = new SolidBrush(Color.FromArgb(20, node.View.BackColor)))
                {
                    g.FillRectangle(brush, rect.Left, rect.Top, rect.Width, rect.Height);
                }
            }
            // Red at alpha 100 marks nodes whose INode.HasError is set.
            if (aNode != null && aNode.HasError)
            {
                Rectangle rect = node.GetBounds(nColumnIndex, CellBoundsPortion.ContentOnly);
                using (Brush brush = new SolidBrush(Color.FromArgb(100, Color.Red)))
                {
                    g.FillRectangle(brush, rect.Left, rect.Top, rect.Width, rect.Height);
                }

            }
        }
    }

    class MyCheckBoxTreeTableViewRenderer : _3S.ElreVia.Controls.Controls.CheckBoxTreeTableViewRenderer
    {
        /// <summary>
        /// The bitmaps are loaded once, when the class is first used, and all cells share them.
        /// </summary>
        static private Image s_checkedImage = ResourceHelper.LoadBitmap(typeof(TreeTableView),
                                                "PELTELOR.ElreVia.Controls.Controls.Checked.bmp", Point.Empty);
        static private Image s_uncheckedImage = ResourceHelper.LoadBitmap(typeof(TreeTableView),
                                                "PELTELOR.ElreVia.Controls.Controls.Unchecked.bmp", Point.Empty);

        static private ITreeTableViewRenderer s_checkBox = new MyCheckBoxTreeTableViewRenderer();
        static public ITreeTableViewRenderer CheckBox { get { return s_checkBox; } }

        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            if (node == null)
                throw new ArgumentNullException("node");

            Object val = node.CellValues[nColumnIndex];
            Rectangle rect = node.GetBounds(nColumnIndex, CellBoundsPortion.ContentOnly);
            // Values that are not bool draw nothing at all; this includes the empty string that
            // root nodes return for these columns.
            if (val is bool)
            {
                Image img = ((bool)val) ? s_checkedImage : s_uncheckedImage;
                // The image is centred using integer division: a cell 40 pixels wide with a
                // 13-pixel image gives a left offset of 13.
                g.DrawImageUnscaled(
                    img,
                    rect.Left + (rect.Width - img.Width) / 2,
                    rect.Top + (rect.Height - img.Height) / 2,
                    img.Width,
                    img.Height);

                INode aNode = node.View.GetModelNode(node) as INode;

                // Unlike in the label renderer, the veils here cover only the image area, not the
                // whole content rectangle.
                if (node.View.ReadOnly || (aNode != null && aNode.ReadOnly))
                {
                    using (Brush brush = new SolidBrush(Color.FromArgb(160, node.View.BackColor)))
                    {
                        g.FillRectangle(brush, rect.Left + (rect.Width - img.Width) / 2, rect.Top + (rect.Height - img.Height) / 2, img.Width, img.Height);
                    }
                }
                if (!node.View.IsColumnEditable(nColumnIndex))
                {
                    using (Brush brush = new SolidBrush(Color.FromArgb(20, node.View.BackColor)))
                    {
                        g.FillRectangle(brush, rect.Left + (rect.Width - img.Width) / 2, rect.Top + (rect.Height - img.Height) / 2, img.Width, img.Height);
                    }
                }
            }
        }
    }
}
