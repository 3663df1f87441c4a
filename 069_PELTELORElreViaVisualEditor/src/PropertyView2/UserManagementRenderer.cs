/*
 * Draws a user-management cell as a fixed summary rather than its contents. The cell value is read
 * as an ArrayList of entries: an empty list shows the default text and any entry shows the
 * limited-rights text. The text is drawn in the view's font over a background filled across the
 * cell's text bounds, with the base label renderer's string format and brushes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using _3S.ElreVia.PropertyView2;
using _3S.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualPaintCommands;
using System.Collections;

namespace PELTELOR.ElreVia.VisualEditor.PropertyView2
{
    public class UserManagementRenderer : LabelTreeTableViewRenderer
    {
        #region constructors

        public UserManagementRenderer() :
            base(false)
        {
        }

        #endregion

        #region ILabelTreeTableViewRenderer Members

        /// <summary>
        /// draws the value of the node in the column referred by its index.
        /// </summary>
        /// <param name="node">The node with the value that shall be drawn.</param>
        /// <param name="nColumnIndex">The index of the column in which the value 
        ///  shall be drawn.</param>
        public override void DrawCell(ITreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            // A null node or graphics, or a node with no view, throws before anything is drawn.
            if (node == null)
                throw new ArgumentNullException("node");
            if (g == null)
                throw new ArgumentNullException("g");
            if (node.View == null)
                throw new ArgumentException("The node is not associated with a view.");


            // Only the entry count matters here; the entries themselves are never shown.
            ArrayList value = (System.Collections.ArrayList)node.CellValues[nColumnIndex];


            string s = Strings.UserMgmt_Default;
            if (value.Count > 0)
            {
                s = Strings.UserMgmt_IsSet_LimitedRights;
            }

            StringFormat sf = GetStringFormat(node.View, nColumnIndex);
            Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Text);

            using (Brush backBrush = GetBackColorBrush(node, nColumnIndex))
            using (Brush foreBrush = GetForeColorBrush(node, nColumnIndex))
            using (System.Drawing.Font fnt = new System.Drawing.Font(node.View.Font, GetFontStyle(node, nColumnIndex)))
            {
                // The background is filled first so the text is drawn over a cleared cell area.
                g.FillRectangle(backBrush, bounds);

                g.DrawString(s, node.View.Font, foreBrush, bounds, sf);
            }
        }
        #endregion
    }
}
