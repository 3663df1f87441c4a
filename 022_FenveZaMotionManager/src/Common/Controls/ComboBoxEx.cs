/*
 * Moves the drop-down list of a combo box so it lines up with the box's left edge, centre or right
 * edge, and widens it to at least MinDropDownWidth. OnDropDown sets the width before the list
 * opens, and WndProc then uses that width to place the list. OnSizeChanged clears the text
 * selection while the box has no focus.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace FenveZa.MotionManager.Common.Controls
{
    public class ComboBoxEx : ComboBox
    {
        public enum DropDownAlignments
        {
            Left,
            Middle,
            Right
        }

        [DllImport("user32.dll", EntryPoint = "SetWindowPos")]
        private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter,
            int X, int Y, int cx, int cy, uint uFlags);

        private const uint WM_CTLCOLORLISTBOX = 0x0134;
        private const int SWP_NOSIZE = 0x0001;

        public DropDownAlignments DropDownAlignment { get; set; }

        public int MinDropDownWidth { get; set; }
        
        protected override void WndProc(ref Message m)
        {
            // The list box sends WM_CTLCOLORLISTBOX before it draws, and its LParam holds the
            // list's window handle. For example, with Width 100 and DropDownWidth 160, Middle
            // shifts x left by 30 and Right shifts it left by 60. SWP_NOSIZE keeps the list's
            // size, so the zero cx and cy are ignored.
            if (m.Msg == WM_CTLCOLORLISTBOX)
            {
                Point pnt = PointToScreen(new Point(0, Height));

                int x = pnt.X;
                if (DropDownAlignment == DropDownAlignments.Middle)
                    x -= (DropDownWidth - Width) / 2;
                else if (DropDownAlignment == DropDownAlignments.Right)
                    x -= (DropDownWidth - Width);

                int y = pnt.Y;
                SetWindowPos(m.LParam, IntPtr.Zero, x, y, 0, 0, SWP_NOSIZE);
            }
            base.WndProc(ref m);
        }

        protected override void OnDropDown(EventArgs e)
        {
            // Adjust the minimum drop down width.
            if(Width < MinDropDownWidth)
            {
                DropDownWidth = MinDropDownWidth;
            }
            else
            {
                DropDownWidth = this.Width;
            }

            base.OnDropDown(e);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // Ensure no highlighting wne combobox gets focus.
            if(!Focused)
            {
                SelectionLength = 0;
            }

            base.OnSizeChanged(e);
        }
    }
}
