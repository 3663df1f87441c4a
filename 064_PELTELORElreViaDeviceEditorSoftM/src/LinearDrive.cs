/*
 * A control that draws a linear axis as a horizontal bar with a square marker at the inherited
 * Position. It holds two travel ranges, one configured offline and one for after login, and
 * bApplLoggedIn chooses which one is drawn. Every property setter calls Invalidate, so any change
 * repaints the bar.
 */
#region using

using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditorSoftMotion;

#endregion


namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
    public class LinearDrive : DriveVisu
    {

        #region members

        /// <summary>
        /// Offline travel range, used while bApplLoggedIn is false.
        /// </summary>
        private double _StartPosition;
        private double _EndPosition;

        /// <summary>
        /// Travel range used instead once bApplLoggedIn is true.
        /// </summary>
        private double _StartPositionAfterLogin;
        private double _EndPositionAfterLogin;

        private bool _bApplLoggedIn;

        #endregion

        #region Properties

        public double StartPosition
        {
            get { return _StartPosition; }
            set
            {
                _StartPosition = value;
                this.Invalidate();
            }
        }

        public double StartPositionAfterLogin
        {
            get { return _StartPositionAfterLogin; }
            set
            {
                _StartPositionAfterLogin = value;
                this.Invalidate();
            }
        }

        public double EndPosition
        {
            get { return _EndPosition; }
            set
            {
                _EndPosition = value;
                this.Invalidate();
            }
        }

        public double EndPositionAfterLogin
        {
            get { return _EndPositionAfterLogin; }
            set
            {
                _EndPositionAfterLogin = value;
                this.Invalidate();
            }
        }

        public bool bApplLoggedIn
        {
            get { return _bApplLoggedIn; }
            set
            {
                _bApplLoggedIn = value;
                this.Invalidate();
            }
        }

        #endregion

        #region Event handling

        /// <summary>
        /// Position is mapped to a fraction of the range and clamped to [-1, 2]. The marker, a
        /// square as tall as the bar, moves over width minus height. Example: a 104x24 client
        /// becomes (2,2) 100x20; with range 0..100 and Position 25, x1 = 0.25 and xDrive = 2 +
        /// 0.25*80 = 22.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pe)
        {
            double iStartPosition, iEndPosition;

            if (bApplLoggedIn)
            {
                iStartPosition = StartPositionAfterLogin;
                iEndPosition = EndPositionAfterLogin;

            }
            else
            {
                iStartPosition = StartPosition;
                iEndPosition = EndPosition;
            }

            //Draw base drive
            Rectangle rectDrive = this.ClientRectangle;
            // Leaves a 2-pixel margin so the outline and marker stay inside the client area.
            rectDrive.Inflate(-2, -2);
            // When end is not greater than start (an empty or inverted range), only the outline is
            // drawn, which also avoids dividing by zero.
            if (iEndPosition > iStartPosition)
            {
                pe.Graphics.FillRectangle(Brushes.LightGray, rectDrive);
                pe.Graphics.DrawRectangle(Pens.Gray, rectDrive);

                //Draw current drive position
                float x1 = (float)((Position - iStartPosition) / (iEndPosition - iStartPosition));
                // Clamping keeps the marker at most one range-width beyond either end.
                if (x1 > 2)
                {
                    x1 = 2;
                }
                else if (x1 < -1)
                {
                    x1 = -1;
                }
                
                float xDrive = (rectDrive.Left + x1 * (rectDrive.Width - rectDrive.Height));
                pe.Graphics.FillRectangle(Brushes.DarkBlue, xDrive, rectDrive.Top + 1, rectDrive.Height, rectDrive.Height - 1);
            }
            else
            {
                pe.Graphics.DrawRectangle(Pens.Gray, rectDrive);
                return;
            }

        }

        #endregion

        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // LinearDrive
            // 
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }

    }
}
