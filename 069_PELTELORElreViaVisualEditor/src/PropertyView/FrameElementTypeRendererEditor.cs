/*
 * Renders and edits a property cell that shows a text value next to a button labelled with a
 * localized configure string, and runs an editor command when the cell is edited or the button is
 * clicked. DrawCell paints a button face over the whole cell, draws the value from column 1 on the
 * left and draws the label right-aligned when there is room. GetEditableArea and GetPreferredWidth
 * size that area from the measured label width. BeginEdit builds a panel holding a real button,
 * marks the edit complete and runs the command at once. AcceptEdit hands back column 1 unchanged,
 * so the stored value is never altered here.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.Core;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor.PropertyView
{
    public class FrameElementTypeRendererEditor : ITreeTableViewRenderer, ITreeTableViewEditor
    {
        /// <summary>
        /// Localized label text, shown on the button and used by every width measurement in this
        /// class.
        /// </summary>
        private readonly string _stLabel;
        /// <summary>
        /// Used only to measure the label; NoWrap and MeasureTrailingSpaces keep the measured width
        /// to a single line that includes trailing blanks.
        /// </summary>
        private readonly StringFormat _format;
        public FrameElementTypeRendererEditor()
        {
            this._format = new StringFormat(StringFormat.GenericTypographic)
            {
                Alignment = StringAlignment.Near,
                FormatFlags = StringFormatFlags.MeasureTrailingSpaces |
                              StringFormatFlags.NoWrap,
                LineAlignment = StringAlignment.Center,
                Trimming = StringTrimming.EllipsisCharacter
            };
            ILocalizedPropertiesHelper p_Helper = APEnvironment.CreateLocalizedPropertiesHelper();
            _stLabel = p_Helper.Configure;
        }

        /// <summary>
        /// Returns the column 1 value whichever column was edited and ignores the control, so any
        /// change to the element comes from the executed command rather than from this edit.
        /// </summary>
        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            return node.CellValues[1];
        }

        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            object value = node.CellValues[nColumnIndex];

            Panel panel = new Panel();
            // The panel covers the edit portion of the cell, while the button takes the size of
            // the whole cell and is right-aligned with a 2 pixel inset: for a 120 wide panel and
            // an 80 wide button, X = 120 - 80 - 2 = 38.
            panel.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Edit);
            // Keyboard focus arriving on the panel is forwarded to the button by OnPanelGotFocus.
            panel.GotFocus += this.OnPanelGotFocus;

            Rectangle buttonBounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Cell);

            Button btConfigure = new Button();
            btConfigure.FlatStyle = FlatStyle.Standard;
            btConfigure.Text = _stLabel;
            btConfigure.Size = buttonBounds.Size;
            btConfigure.Location = new Point(panel.Bounds.Width - btConfigure.Size.Width - 2, 0);
            btConfigure.Font = node.View.Font;
            btConfigure.Click += new EventHandler(this.OnButtonClick);

            // The panel carries the cell value, and the button's Tag points back to its panel.
            panel.Tag = value;
            btConfigure.Tag = panel;
            panel.Controls.Add(btConfigure);

            // Reporting the edit as complete and running the command immediately makes a single
            // click on the cell act like a button press, since OneClickEdit returns true.
            bEditComplete = true;
            this.Execute();
            return panel;
        }
        
        public void DrawCell(
                TreeTableViewNode node,
                int nColumnIndex,
                Graphics g)
        {
            // Text starts 2 pixels in from the left of the edit portion, and the width shrinks by
            // the same amount.
            Rectangle editableArea = node.GetBounds(nColumnIndex, CellBoundsPortion.Edit);
            editableArea.X += 2;
            editableArea.Width -= 2;
            Rectangle staticCellArea = node.GetBounds(nColumnIndex, CellBoundsPortion.Cell);

            Brush brush = new SolidBrush(Color.Black);

            // The button face is drawn over the whole static cell first, so the value and the
            // label are painted on top of it.
            ControlPaint.DrawButton(g, staticCellArea, ButtonState.Normal);

            // Text always comes from column 1, whatever column is being drawn; a null or
            // whitespace value draws no text.
            string str = node.CellValues[1]?.ToString();
            if (!string.IsNullOrWhiteSpace(str))
            {
                TextFormatFlags flags = 
                        TextFormatFlags.EndEllipsis |
                        TextFormatFlags.NoPrefix |
                        TextFormatFlags.SingleLine |
                        TextFormatFlags.VerticalCenter;
                TextRenderer.DrawText(
                        g, 
                        str, 
                        node.View.Font,
                        editableArea,
                        ((SolidBrush)brush).Color,
                        Color.Transparent,
                        flags);
            }

            // i is the width left over after the label. The label is shifted right by i - 6 and
            // moved to the cell's top: with an editable width of 100 and a label of 40, i = 60 and
            // X grows by 54. When there is no spare width, the label is not drawn.
            int i = editableArea.Width - this.DeriveExactTextWidth(node.View.Font, g);
            if (i > 0)
            {
                editableArea.X += (i - 6);
                editableArea.Y = staticCellArea.Y;
                g.DrawString(_stLabel, node.View.Font, brush, editableArea);
            }
        }

        public Rectangle GetEditableArea(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            // The width is the label width plus 10, capped at the edit portion, and the rectangle
            // is right-aligned 2 pixels from the edge and inset by 1 pixel at the top: for Left
            // 10, Width 200 and a label of 50, editWidth = 60 and X = 10 + 140 - 2 = 148.
            int editWidth = Math.Min(this.DeriveWidth(node.View.Font, g), node.GetBounds(nColumnIndex, CellBoundsPortion.Edit).Width);
            Rectangle editArea = node.GetBounds(nColumnIndex, CellBoundsPortion.Edit);
            return new Rectangle()
            {
                Height = editArea.Height - 2,
                Width = editWidth,
                X = editArea.Left + (editArea.Width - editWidth) - 2,
                Y = editArea.Top + 1
            };
        }

        public int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            return this.DeriveWidth(node.View.Font, g);
        }

        public string GetStringRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            return string.Empty;
        }

        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return true;
        }
        
        /// <summary>
        /// Shows a wait cursor and runs the standard command named by a fixed GUID through
        /// ICommandManager2. If the command manager lacks that interface, nothing runs; the finally
        /// block restores the default cursor even when the command throws.
        /// </summary>
        private void Execute()
        {
            try
            {
                APEnvironment.FrameForm.Cursor = Cursors.WaitCursor;
                ICommandManager2 commandMgr = APEnvironment.Engine.CommandManager as ICommandManager2;
                if (commandMgr != null)
                {
                    Guid standardCommandEdit = new Guid("{0042D1D1-EF6F-42F2-840D-BAF6BD55545F}");
                    commandMgr.ExecuteStandardCommand(standardCommandEdit, false);
                }
            }
            finally
            {
                APEnvironment.FrameForm.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Gives focus to the panel's first child when it is a button, which is the only control
        /// BeginEdit adds.
        /// </summary>
        private void OnPanelGotFocus(object sender, EventArgs e)
        {
                Button button = ((Control)sender).Controls[0] as Button;
                if (button != null)
                {
                    button.Focus();
                }
        }

        private void OnButtonClick(object sender, EventArgs e)
        {
                Execute();
        }

        /// <summary>
        /// The preferred width is the exact label width plus 10 pixels of padding.
        /// </summary>
        private int DeriveWidth(Font font, Graphics g)
        {
            return this.DeriveExactTextWidth(font, g) + 10;
        }

        /// <summary>
        /// Ceiling rounds a fractional measurement up so the label is not clipped by truncation:
        /// 47.2 becomes 48.
        /// </summary>
        private int DeriveExactTextWidth(Font font, Graphics g)
        {
                return (int)Math.Ceiling(
                     (double)g.MeasureString(
                     this._stLabel,
                     font,
                     -1,
                     this._format).Width);
        }
    }
}
