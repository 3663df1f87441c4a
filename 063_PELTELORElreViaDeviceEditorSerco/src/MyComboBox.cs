/*
 * Windows Forms combo box whose ReadOnly flag is checked in the key, key-press and mouse-wheel
 * overrides, and whose RightAlignment flag is read only when items are owner-drawn.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// Combo box that can block changes from the keyboard and the mouse wheel while staying
    /// enabled (the opened list still takes a choice), and can draw items right-aligned.
    /// </summary>
    public class MyComboBox : ComboBox
    {
		#region properties

        /// <summary>
        /// Only read by the input overrides below. Setting it does not change Enabled or the look
        /// of the control.
        /// </summary>
        bool _bReadOnly = false;
        public bool ReadOnly
        {
            get
            {
                return _bReadOnly;
            }
            set
            {
                if (_bReadOnly != value)
                {
                    _bReadOnly = value;
                }
            }
        }

        bool _bRightAlignment = false;
        public bool RightAlignment
        {
            get
            {
                return _bRightAlignment;
            }
            set
            {
                if (_bRightAlignment != value)
                {
                    _bRightAlignment = value;
                }
            }
        }
		
		#endregion

		#region overrides
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (ReadOnly)
            {
                // In read-only mode navigation keys and Delete are swallowed so the selection cannot be
                // changed from the keyboard.
                if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down || e.KeyCode == Keys.Delete
                    || e.KeyCode == Keys.PageUp || e.KeyCode == Keys.PageDown || e.KeyCode == Keys.Home
                    || e.KeyCode == Keys.End)
                {
                    // Marking the key handled and skipping base stops the native control from
                    // moving the selection.
                    e.Handled = true;
                    return;
                }
            }

            base.OnKeyDown(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (ReadOnly)
            {
                // Handled tells WinForms to skip its default wheel processing, and skipping base
                // also keeps MouseWheel handlers from being raised.
                HandledMouseEventArgs he = e as HandledMouseEventArgs;
                if (he != null)
                    he.Handled = true;
                return;
            }

            base.OnMouseWheel(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (ReadOnly)
            {
                // Every character key is swallowed, not only the navigation keys above, which also
                // blocks typing and type-ahead selection.
                e.Handled = true;
                return;
            }

            base.OnKeyPress(e);
        }

        /// <summary>
        /// WinForms raises this only when DrawMode is an owner-draw mode. This class does not set
        /// DrawMode, so RightAlignment and the gray text apply only if the owner sets it.
        /// </summary>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            Brush brush = Brushes.Black;

            // A disabled control gets gray text on the plain control colour instead of the
            // selection-aware background from DrawBackground.
            if(!this.Enabled)
            {
                brush = Brushes.Gray;
                e.Graphics.FillRectangle(SystemBrushes.Control, e.Bounds);
            }
            else
                e.DrawBackground();

            // Index is -1 when there is no item to draw, and then only the background and any
            // focus rectangle are painted.
            if (e.Index >= 0)
            {
                string strText = Items[e.Index].ToString();

                StringFormat stringFormat = new StringFormat();
                if (_bRightAlignment)
                    stringFormat.Alignment = StringAlignment.Far;		// right-aligned
                else
                    stringFormat.Alignment = StringAlignment.Near;		// left-aligned
                
                e.Graphics.DrawString(strText, e.Font, brush, e.Bounds, stringFormat);
            }

            if ((e.State & DrawItemState.Focus) != 0)
            {
                e.DrawFocusRectangle();
            }
        }
		
		#endregion
    }
}
