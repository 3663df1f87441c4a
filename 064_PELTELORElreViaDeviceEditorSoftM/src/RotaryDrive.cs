/*
 * Draws a drive as a round dial whose pointer turns one full revolution per period of Position.
 * Each property setter invalidates the control so the dial repaints. bApplLoggedIn picks which
 * period is used, and a non-positive period draws only a red outline.
 */
using _3S.ElreVia.ElreViaPluginIntegration;

using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using _3S.ElreVia.Core;
using _3S.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
    public class RotaryDrive : DriveVisu
    {
        private Double _Period;
        private Double _PeriodAfterLogin;
        private bool _bApplLoggedIn;

        public Double Period
        {
            get { return _Period; }
            set { _Period = value; Invalidate(); }
        }
        public Double PeriodAfterLogin
        {
            get { return _PeriodAfterLogin; }
            set { _PeriodAfterLogin = value; Invalidate(); }
        }
        public bool bApplLoggedIn
        {
            get { return _bApplLoggedIn; }
            set { _bApplLoggedIn = value; Invalidate(); }
        }
        
        /// <summary>
        /// Worked example: Position 90 with period 360 gives angle π/2; sin is 1 and cos is 0, so
        /// the tip lies right of centre. At angle 0 the tip points straight up, because y subtracts
        /// the cosine.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pe)
        {
          
            Double dPeriod;
            if (bApplLoggedIn)
                dPeriod = this.PeriodAfterLogin;
            else
                dPeriod = this.Period;

            Rectangle rcPaint = this.ClientRectangle;
            // 2-pixel margin so the outer ring is not clipped at the edges.
            rcPaint.Inflate(-2, -2);

            // Guards the division below against a zero or negative period.
            if ( dPeriod > 0 )
            {
                pe.Graphics.FillEllipse(Brushes.Gray, rcPaint);
                // Shrinks 4 more pixels so the light disk sits inside a grey ring.
                rcPaint.Inflate(-4, -4);

                pe.Graphics.FillEllipse(Brushes.LightGray, rcPaint);
                Double dAngle = Position / dPeriod * 2.0 * Math.PI;
                int x = (rcPaint.Left + rcPaint.Right) / 2;
                int y = (rcPaint.Bottom + rcPaint.Top) / 2;
                // Tip radius is 7 pixels short of the inner disk's half-size, keeping it inside
                // the disk.
                Point pt1 = new Point (x+(int)(Math.Sin(dAngle) * (rcPaint.Width / 2 - 7)),
                                       y-(int)(Math.Cos(dAngle) * (rcPaint.Height / 2 - 7)));
                // The two side points, at one eighth of the size around the centre, form with tip
                // and centre a four-point pointer.
                Point pt2 = new Point(x+(int)(Math.Sin(dAngle + 0.75 * Math.PI) * rcPaint.Width / 8.0),
                                      y - (int)(Math.Cos(dAngle + 5.0 / 6.0 * Math.PI) * rcPaint.Height / 8.0));
                Point pt3 = new Point(x, y);
                Point pt4 = new Point(x + (int)(Math.Sin(dAngle + 1.25 * Math.PI) * rcPaint.Width / 8.0),
                                      y - (int)(Math.Cos(dAngle + 7.0 / 6.0 * Math.PI) * rcPaint.Height / 8.0));

                Point[] parPolygon = { pt1, pt2, pt3, pt4 };
                pe.Graphics.FillPolygon(Brushes.DarkBlue, parPolygon); 
                pe.Graphics.DrawPolygon(Pens.Blue, parPolygon);
                // A two-point polygon, drawn as the tip-to-centre line over the filled shape.
                Point[] parLines = { pt1, pt3 };
                pe.Graphics.DrawPolygon(Pens.Blue, parLines);                
            }
            else
                pe.Graphics.DrawEllipse(Pens.Red, rcPaint);
      
        }

        #region Initialisierung der Windows-Komponenten

        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // RotaryDrive
            // 
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
