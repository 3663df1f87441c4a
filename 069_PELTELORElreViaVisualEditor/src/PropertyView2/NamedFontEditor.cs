/*
 * Edits a font-valued cell of a tree table view. BeginEdit builds a panel with a FontPicker
 * filling most of the cell and a narrow "..." button at its right edge, and AcceptEdit later reads
 * the picker's selection back, preferring a named font over an explicit one. The button carries a
 * NodeIndexCellData in its Tag so its click handler can find the node and column again. That
 * handler shows either the standard FontDialog or a TargetFontDialog, and on OK writes an
 * ExplicitFontDescription straight into the model node instead of going through AcceptEdit.
 * Exceptions raised while the dialog is prepared or its result applied are shown as a message
 * rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.PropertyView;
using _3S.ElreVia.PropertyView2;
using _3S.ElreVia.VisualObject;
using _3S.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualEditor.PropertyViewCommon;
using PELTELOR.ElreVia.VisualPaintCommands;

namespace PELTELOR.ElreVia.VisualEditor.PropertyView2
{
   public class NamedFontEditor : ITreeTableViewEditor
   {
      /// <summary>
      /// Fonts offered by the picker; when null, BeginEdit falls back to the parameterless
      /// FontPicker.
      /// </summary>
      readonly IEnumerable<INamedFontDescription> _namedFonts;
      /// <summary>
      /// When null, the button opens the standard FontDialog; otherwise it opens a TargetFontDialog
      /// built from these fonts and _colors. Only the three-argument constructor sets it.
      /// </summary>
      readonly IVisualTargetFonts _fonts;
      /// <summary>
      /// Passed unchanged to TargetFontDialog and may be null, as when the target-font list holds a
      /// single entry.
      /// </summary>
      readonly Color[] _colors;

      /// <summary>
      /// Leaves _fonts and _colors null, so the font button uses the standard FontDialog.
      /// </summary>
      public NamedFontEditor(IEnumerable<INamedFontDescription> namedFonts)
      {
         _namedFonts = namedFonts;
      }

      public NamedFontEditor(IEnumerable<INamedFontDescription> namedFonts, IVisualTargetFonts fonts, Color[] colors)
      {
         _namedFonts = namedFonts;
         _fonts = fonts;
         _colors = colors;
      }

      /// <summary>Begins the editing of the specified cell.</summary>
      /// <param name="node">Node where the cell is located.</param>
      /// <param name="nColumnIndex">Column index where the cell is located.</param>
      /// <param name="cImmediate">If the user started editing by keyboard input the typed character, otherwise ASCII-0.</param>
      /// <param name="bEditComplete">Gets or sets whether the editing is complete and should not be individually shown (this is the case if the font selection has been changed through a font dialog.</param>
      /// <returns>A control that can be displayed in the specified node and column.</returns>
      public Control BeginEdit(ITreeTableViewNode node, int nColumnIndex, char cImmediate, ref Boolean bEditComplete)
      {
         if (node == null)
            throw new ArgumentNullException("node");

         ITreeTableView view = node.View;
         if (view == null)
            throw new ArgumentException("The node is not associated with a view.");

         // The cell data travels in the button's Tag to OnFontButtonClick, which has no other way
         // to learn the node and column.
         NodeIndexCellData cellData = new NodeIndexCellData(node, nColumnIndex);
         // The cell value must be an IFontDescription; any other type makes this cast throw.
         IFontDescription fontDescription = (IFontDescription)node.CellValues[nColumnIndex];
         HorizontalAlignment horizontalAlignment = view.Columns2[nColumnIndex].TextAlign;
         Rectangle bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.ValueRectangle);

         Panel panel = new Panel();
         FontPicker fontPicker = _namedFonts != null ? new FontPicker(_namedFonts) : new FontPicker();
         Button fontDialogButton = new Button();

         panel.Bounds = bounds;
         const String stButtonText = "...";
         // The button width scales with the view font and is truncated, e.g. 9 points gives 27
         // pixels and 8.25 points gives 24.
         Int32 sButtonWidth = (Int32)(view.Font.SizeInPoints * 3);
         fontDialogButton.FlatStyle = FlatStyle.Standard;
         fontDialogButton.Text = stButtonText;
         fontDialogButton.Size = new Size(sButtonWidth, bounds.Height);
         // Pins the button to the right edge, e.g. a 200-pixel cell and a 27-pixel button put it
         // at x = 173.
         fontDialogButton.Location = new Point(bounds.Width - sButtonWidth, 0);
         fontDialogButton.Font = view.Font;
         fontDialogButton.Tag = cellData;
         fontDialogButton.Click += OnFontButtonClick;

         fontPicker.Location = Point.Empty;
         // The picker takes the remaining width on the left, so picker and button together fill
         // the cell exactly.
         fontPicker.Size = new Size(bounds.Width - fontDialogButton.Width, bounds.Height);
         // A named font is selected as such in the picker; any other description is shown as an
         // explicit selection.
         if (fontDescription is INamedFontDescription)
            fontPicker.NamedFontSelection = (INamedFontDescription)fontDescription;
         else
            fontPicker.ExplicitFontSelection = fontDescription;

         // Order matters: AcceptEdit looks for the FontPicker at Controls[0], so it must be added
         // before the button.
         panel.Controls.Add(fontPicker);
         panel.Controls.Add(fontDialogButton);

         return panel;
      }

      /// <summary>
      /// Creates one of the two dialogs depending on whether target fonts were supplied, seeds it
      /// from the current cell value, ends the inline edit, shows the dialog owned by the view and
      /// on OK stores the result. Nothing changes if the Tag holds no NodeIndexCellData or the
      /// dialog is cancelled.
      /// </summary>
      private void OnFontButtonClick(Object sender, EventArgs e)
      {
         Button fontDialogButton = sender as Button;
         FontDialog fontDialog = null;
         TargetFontDialog colorFontDialog = null;
         if (_fonts == null)
         {
            fontDialog = new FontDialog();
            fontDialog.ShowEffects = true;
         }
         else
         {
            colorFontDialog = new TargetFontDialog(_fonts, _colors);
         }

         NodeIndexCellData indexData = fontDialogButton.Tag as NodeIndexCellData;
         if (indexData != null)
         {
            // get model node
            ITreeTableView view = indexData.Node.View;
            if (view == null)
               throw new ArgumentException("The node is not associated with a view.");
            // The new value is written to the model node rather than returned via AcceptEdit,
            // because the inline edit is ended before the dialog opens.
            ITreeTableNode modelNode = view.GetModelNode(indexData.Node);
            if (modelNode == null)
               throw new ArgumentException("The node is not associated to a model node.");

            try
            {
               if (fontDialog != null)
               {
                  // fill desired font from current selection
                  IFontDescription fontDesc = (IFontDescription)indexData.Node.CellValues[indexData.ColumnIndex];
                  // The cell value is read before the inline edit is ended, so the dialog starts
                  // from the value the cell held.
                  indexData.Node.EndEdit(indexData.ColumnIndex, true);
                  // The description's Size is interpreted as pixels when seeding the dialog.
                  fontDialog.Font = new Font(fontDesc.Name, (Single)fontDesc.Size, fontDesc.Style, GraphicsUnit.Pixel);
                  if (fontDialog.ShowDialog(view) == DialogResult.OK)
                  {
                     Font dialogFont = fontDialog.Font;

                     // use the en-US name of the chosen font family
                     String dialogFontFamilyName = fontDialog.Font.FontFamily.GetName(1033);
                     if (dialogFontFamilyName != null)
                        dialogFont = new Font(dialogFontFamilyName, dialogFont.Size, dialogFont.Style, dialogFont.Unit);

                     // The color chosen in the dialog is kept together with the font in the new
                     // description.
                     IFontDescription explicitFontDescription = new ExplicitFontDescription(dialogFont, fontDialog.Color);
                     modelNode.SetValue(indexData.ColumnIndex, explicitFontDescription);
                  }
               }
               else
               {
                  // fill desired font from current selection
                  IFontDescription fontDesc = (IFontDescription)indexData.Node.CellValues[indexData.ColumnIndex];

                  Color color;
                  // A named style color has no concrete Color, so the dialog starts with black and
                  // hides its color choice; otherwise Color must hold a Color or this cast throws.
                  if (fontDesc.Color is INamedStyleColor)
                  {
                     color = Color.Black;
                     colorFontDialog.HideFontColor = true;
                  }
                  else
                     color = (Color)fontDesc.Color;

                  // Extra style and script data are copied into the dialog only when the
                  // description supports them; they are read back from the dialog when the result
                  // is built.
                  if (fontDesc is IAdditionalFontStyle)
                     colorFontDialog.AdditionalFontStyle = ((IAdditionalFontStyle)fontDesc).AdditionalFontStyle;

                  if (fontDesc is IScriptIdentification)
                     colorFontDialog.ScriptIdentification = ((IScriptIdentification)fontDesc).ScriptIdentification;

                  // Prefers the fractional DoubleFontSize when it is above 0.1, otherwise falls
                  // back to Size; e.g. DoubleFontSize 13.5 is used as is, while 0 falls back to
                  // Size.
                  float fontSizePxElementAsCompleteNumber = (fontDesc is IFontDescription3) && (float)((IFontDescription3)fontDesc).DoubleFontSize > 0.100 ? 
                                                                (float)((IFontDescription3)fontDesc).DoubleFontSize : fontDesc.Size;

                  ColorFontView csView = new ColorFontView(color, new Font(fontDesc.Name, fontSizePxElementAsCompleteNumber, fontDesc.Style, GraphicsUnit.Pixel));
                  csView.FontName = fontDesc.Name;
                  colorFontDialog.ColorFontView = csView;

                  // In this branch the inline edit is ended only after the dialog has been fully
                  // set up.
                  indexData.Node.EndEdit(indexData.ColumnIndex, true);
                  if (colorFontDialog.ShowDialog(view) == DialogResult.OK)
                  {
                     ColorFontView csViewResult = colorFontDialog.ColorFontViewInPixels;
                     // The result font's SizeInPoints becomes the size, while its unconverted Size
                     // is kept in DoubleFontSize, the value preferred when the dialog is opened
                     // again.
                     ExplicitFontDescription explicitFontDescription = new ExplicitFontDescription(csViewResult.FontName, csViewResult.Font.Style, csViewResult.Font.SizeInPoints,
                                                                                             csViewResult.Color, colorFontDialog.AdditionalFontStyle, colorFontDialog.ScriptIdentification);
                     explicitFontDescription.DoubleFontSize = csViewResult.Font.Size;

                     modelNode.SetValue(indexData.ColumnIndex, explicitFontDescription);
                  }
               }
            }
            catch (Exception ex)
            {
               // Reports the failure together with the font-not-changed text, instead of letting
               // the exception leave the click handler.
               APEnvironment.MessageService.Error(ex.Message + " " + Strings.FontNotChanged, "PropertyView_NoTrueTypeFont");
            }
         }
      }

      /// <summary>Returns the edited value.</summary>
      /// <param name="node">Node where the cell is located.</param>
      /// <param name="control">Control that was returned by previous call to <see cref="BeginEdit"/>.</param>
      /// <returns>The edited value.</returns>
      public object AcceptEdit(ITreeTableViewNode node, Control control)
      {
         // Relies on the panel layout from BeginEdit with the FontPicker as first child; any other
         // control yields null.
         if (control.Controls.Count > 0)
         {
            FontPicker fontPicker = control.Controls[0] as FontPicker;
            if (fontPicker != null)
            {
               INamedFontDescription namedFont = fontPicker.NamedFontSelection;
               if (namedFont != null)
                  return namedFont;

               return fontPicker.ExplicitFontSelection;
            }
         }
         return null;
      }

      /// <summary>Determines whether the node can be edited when a single click occurs.</summary>
      /// <param name="node">Node to determine the cell is in.</param>
      /// <param name="nColumnIndex">Column index of the cell in the node.</param>
      /// <returns>True if the cell can be edited when a single click occurs; false otherwise.</returns>
      public Boolean OneClickEdit(ITreeTableViewNode node, Int32 nColumnIndex)
      {
         // Returning false for every cell means a single click never starts editing.
         return false;
      }
   }
}
