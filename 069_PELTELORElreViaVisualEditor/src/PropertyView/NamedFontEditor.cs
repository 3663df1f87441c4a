/*
 * Inline editor for a font property in the property tree-table. BeginEdit builds a panel that
 * holds a FontPicker, for choosing a named font or an explicit font, and a "..." button on its
 * right. AcceptEdit reads the selection back from that picker. The button opens a full font dialog
 * instead: a standard FontDialog when no target fonts were given, otherwise a TargetFontDialog.
 * That path ends the inline edit first and writes the chosen font straight to the model node,
 * without going through AcceptEdit. The button's Tag carries the node and column from BeginEdit to
 * the click handler.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.VisualElem;
using VisualElem = _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.VisualEditor.PropertyViewCommon;
using _3S.ElreVia.PropertyView;
using Drawing = System.Drawing;


namespace PELTELOR.ElreVia.VisualEditor.PropertyView
{
    #region class NamedFontEditor

    public class NamedFontEditor : ITreeTableViewEditor
    {
        /// <summary>
        /// Named fonts offered by the picker; when null, a FontPicker built with no arguments is
        /// used.
        /// </summary>
        private IEnumerable<VisualElem.INamedFontDescription> _namedFonts;
        /// <summary>
        /// Target fonts and colors for TargetFontDialog; they stay null with the one-argument
        /// constructor, and a null _fonts makes the button open the standard FontDialog.
        /// </summary>
        private IVisualTargetFonts _fonts = null;
        private Drawing.Color[] _colors = null;

        public NamedFontEditor(IEnumerable<VisualElem.INamedFontDescription> namedFonts)
        {
            _namedFonts = namedFonts;
        }

        public NamedFontEditor(IEnumerable<VisualElem.INamedFontDescription> namedFonts, IVisualTargetFonts fonts, Drawing.Color[] colors)
        {
            _namedFonts = namedFonts;
            _fonts = fonts;
            _colors = colors;
        }
        #region ITreeTableViewEditor Members

        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (node == null)
                throw new ArgumentNullException("node");
            TreeTableView view = node.View;
            if (view == null)
                throw new ArgumentException("The node is not associated with a view.");

            // Bundles node and column so the button click handler can find the cell again through
            // the button's Tag.
            NodeIndexCellData data = new NodeIndexCellData(node, nColumnIndex);
            // The cell value must implement IFontDescription, or this cast throws.
            VisualElem.IFontDescription fontDesc = (VisualElem.IFontDescription)node.CellValues[nColumnIndex];
            var align = view.Columns[nColumnIndex].TextAlign;

            System.Drawing.Rectangle paintBounds = node.GetBounds(nColumnIndex, CellBoundsPortion.PaintBounds);
            Panel panel = new Panel();
            FontPicker fPicker = (_namedFonts != null) ? new FontPicker(_namedFonts) : new FontPicker();
            Button button = new Button();

            panel.Bounds = paintBounds;

            // show button
            string sCaption = "...";
            // Button width scales with the view font, e.g. a 9 pt view font gives 27 pixels; the
            // button sits flush with the right edge of the cell.
            int nButtonWidth = (int)(view.Font.SizeInPoints * 3);
            button.FlatStyle = FlatStyle.Standard;
            button.Text = sCaption;
            button.Size = new System.Drawing.Size(nButtonWidth, paintBounds.Height);
            button.Location = new Drawing.Point(paintBounds.Width - nButtonWidth, 0);
            button.Font = view.Font;
            button.Tag = data;
            button.Click += new EventHandler(OnFontButtonClick);

            fPicker.Location = Drawing.Point.Empty;
            // The picker takes the rest of the width, e.g. a 200 pixel cell with a 27 pixel button
            // leaves 173 pixels.
            fPicker.Size = new System.Drawing.Size(paintBounds.Width - button.Width, paintBounds.Height);
            // A named font preselects that entry, and any other description is shown as an
            // explicit font.
            if (fontDesc is VisualElem.INamedFontDescription)
                fPicker.NamedFontSelection = (VisualElem.INamedFontDescription)fontDesc;
            else
                fPicker.ExplicitFontSelection = fontDesc;
            // The picker is added before the button, so it becomes Controls[0], which AcceptEdit
            // relies on.
            panel.Controls.Add(fPicker);
            panel.Controls.Add(button);

            return panel;
            
        }

        private void OnFontButtonClick(object sender, EventArgs e)
        {
            System.Windows.Forms.Button btn = sender as System.Windows.Forms.Button;
            System.Windows.Forms.FontDialog fontDlg = null;
            TargetFontDialog targetFontDlg = null;
            // Without target fonts, the standard Windows font dialog is used; otherwise the target
            // dialog limits the choice to the given fonts and colors.
            if (_fonts == null)
            {
                fontDlg = new FontDialog();
                fontDlg.ShowEffects = true;
            }
            else
            {
                targetFontDlg = new TargetFontDialog(_fonts, _colors);
            }
            NodeIndexCellData data = btn.Tag as NodeIndexCellData;
            if (data != null)
            {
                TreeTableView view = data.Node.View;
                if (view == null)
                    throw new ArgumentException("The node is not associated with a view.");

                // The new value is written to the model node behind the view node, not returned
                // from AcceptEdit.
                ITreeTableNode node = view.GetModelNode(data.Node);
                if (node == null)
                    throw new ArgumentException("The node is not associated to a model node.");
                // try to meet NamedFontConstraint!
                try
                {
                    if (fontDlg != null)
                    {
                        // The current value is read before EndEdit, which closes the inline panel
                        // editor before the modal dialog opens.
                        IFontDescription theFontDescription = (IFontDescription)data.Node.CellValues[data.ColumnIndex];
                        data.Node.EndEdit(data.ColumnIndex, true);
                        // The description's Size is taken as pixels when the dialog is preset.
                        fontDlg.Font = new Drawing.Font(theFontDescription.Name,
                                                        theFontDescription.Size,
                                                        theFontDescription.Style,
                                                        Drawing.GraphicsUnit.Pixel);
                        if (fontDlg.ShowDialog(view) == DialogResult.OK)
                        {
                            Drawing.Font fontToGive = fontDlg.Font;

                            // Asks for the family name under language id 1033 and, when one comes
                            // back, rebuilds the font from that name with the same size, style and
                            // unit.
                            string fName = fontDlg.Font.FontFamily.GetName(1033);
                            if (fName != null)
                            {
                                fontToGive = new Drawing.Font(fName, fontToGive.Size,
                                    fontToGive.Style, fontToGive.Unit);
                            }
                            VisualElem.IFontDescription desc =
                                new ExplicitFontDescription(fontToGive, fontDlg.Color, 0, 0);
                            node.SetValue(data.ColumnIndex, desc);
                        }
                    }
                    else
                    {
                        IFontDescription theFontDescription = (IFontDescription)data.Node.CellValues[data.ColumnIndex];

                        Drawing.Color theColor;
                        // A named style color has no concrete color to preset, so the dialog
                        // starts with black and hides its color choice.
                        if (theFontDescription.Color is INamedStyleColor)
                        {
                            theColor = Drawing.Color.Black;
                            targetFontDlg.HideFontColor = true;
                        }
                        else
                        {
                            // Any other Color must be a Drawing.Color, or this cast throws.
                            theColor = (Drawing.Color)theFontDescription.Color;
                        }
                        if (theFontDescription is IAdditionalFontStyle)
                        {
                            targetFontDlg.AdditionalFontStyle =
                                ((IAdditionalFontStyle)theFontDescription).AdditionalFontStyle;
                        }

                        if (theFontDescription is IScriptIdentification)
                        {
                            targetFontDlg.ScriptIdentification =
                                (theFontDescription as IScriptIdentification).ScriptIdentification;
                        }

                        // OBSOLETE use only Double...
                        float fSize = (theFontDescription is VisualElem.IFontDescription3 &&
                            ((VisualElem.IFontDescription3)theFontDescription).DoubleFontSize > 0.1) ?
                            (float)((theFontDescription as VisualElem.IFontDescription3).DoubleFontSize) :
                            theFontDescription.Size;
                        // Size comes from DoubleFontSize when it is above 0.1, e.g. 12.5 gives
                        // 12.5, and from the integer Size otherwise, e.g. when DoubleFontSize is
                        // 0.
                        ColorFontView colorFontView = new ColorFontView(theColor,
                            new Drawing.Font(theFontDescription.Name, fSize, theFontDescription.Style,
                            Drawing.GraphicsUnit.Pixel));
                        colorFontView.FontName = theFontDescription.Name;
                        targetFontDlg.ColorFontView = colorFontView;
                        data.Node.EndEdit(data.ColumnIndex, true);
                        if (targetFontDlg.ShowDialog(view) == DialogResult.OK)
                        {
                            ColorFontView cfv = targetFontDlg.ColorFontViewInPixels;
                            // The result is read from the pixel-based view: SizeInPoints goes to
                            // the constructor and the pixel Size goes to DoubleFontSize.
                            ExplicitFontDescription desc = new ExplicitFontDescription(cfv.FontName, cfv.Font.Style,
                                cfv.Font.SizeInPoints, cfv.Color,
                                targetFontDlg.AdditionalFontStyle, targetFontDlg.ScriptIdentification);
                            // set double size value for correct calculation of size
                            desc.DoubleFontSize = cfv.Font.Size;
                            node.SetValue(data.ColumnIndex, desc);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while building fonts or showing the dialogs leaves the value
                    // unchanged and is reported with its message and the localized
                    // font-not-changed text.
                    APEnvironment.MessageService.Error(ex.Message + " " + Strings.FontNotChanged,
                        "PropertyView_NoTrueTypeFont");
                }
            }
        }

        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            // Control is the panel from BeginEdit, whose first child is the FontPicker.
            if (control.Controls.Count > 0)
            {
                FontPicker fontPicker = control.Controls[0] as FontPicker;
                if (fontPicker != null)
                {
                    // A named selection wins; the explicit selection is returned only when no
                    // named font is chosen.
                    VisualElem.INamedFontDescription namedFontSel = fontPicker.NamedFontSelection;
                    if (namedFontSel != null)
                        return namedFontSel;

                    return fontPicker.ExplicitFontSelection;
                }
            }
            return null;
        }

        /// <summary>
        /// Editing never starts from a single click.
        /// </summary>
        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }

        #endregion
    }

    #endregion
}
