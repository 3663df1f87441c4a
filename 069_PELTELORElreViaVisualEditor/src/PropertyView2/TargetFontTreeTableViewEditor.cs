/*
 * Edits a target-font cell through a modal dialog instead of an in-place control. BeginEdit loads
 * the cell's ColorFontView into a dialog built from the given fonts and colors, ends the cell's
 * edit and shows the dialog. On OK it writes the dialog's pixel-based value straight to the model
 * node. No control is returned, so AcceptEdit has nothing to read and returns null.
 */
using System;
using System.Windows.Forms;

using _3S.ElreVia.PropertyView2;
using _3S.ElreVia.VisualObject;
using _3S.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.VisualEditor.PropertyViewCommon;
using _3S.ElreVia.PropertyView;
using Drawing = System.Drawing;

namespace PELTELOR.ElreVia.VisualEditor.PropertyView2
{
    #region class TargetFontTreeTableViewEditor

    public class TargetFontTreeTableViewEditor : ITreeTableViewEditor
    {
        private IVisualTargetFonts _fonts;
        private Drawing.Color[] _colors;

        public TargetFontTreeTableViewEditor(IVisualTargetFonts fonts, Drawing.Color[] colors)
        {
            _fonts = fonts;
            _colors = colors;
        }
        #region ITreeTableViewEditor Members

        public Control BeginEdit(ITreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            if (node.View == null)
                throw new ArgumentException("The node is not associated with a view.");

            TargetFontDialog dlg = new TargetFontDialog(_fonts, _colors);

            NodeIndexCellData data = new NodeIndexCellData(node, nColumnIndex);

            if (data != null)
            {
                ITreeTableView view = data.Node.View;
                if (view == null)
                    throw new ArgumentException("The node is not associated with a view.");

                ITreeTableNode node2 = view.GetModelNode(data.Node);
                if (node2 == null)
                    throw new ArgumentException("The node is not associated to a model node.");
                // The cell value must be a ColorFontView; any other type makes the cast throw.
                dlg.ColorFontView = (ColorFontView)data.Node.CellValues[data.ColumnIndex];
                // The inline edit is closed before the modal dialog opens, and the result is
                // written through the model node rather than through AcceptEdit.
                data.Node.EndEdit(data.ColumnIndex, true);
                if (dlg.ShowDialog(view) == DialogResult.OK)
                {
                    node2.SetValue(data.ColumnIndex, dlg.ColorFontViewInPixels);
                }
            }
            return null;
        }

        public object AcceptEdit(ITreeTableViewNode node, Control control)
        {
            return null;
        }

        public bool OneClickEdit(ITreeTableViewNode node, int nColumnIndex)
        {
            // A single click on the cell opens the dialog.
            return true;
        }

        #endregion
    }

    #endregion
}
