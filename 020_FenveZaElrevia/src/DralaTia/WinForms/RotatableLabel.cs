/*
 * A label that draws its text rotated by RotateAngle degrees. On each paint it resizes itself to
 * the bounding box of the rotated text and shifts the drawing origin so the text falls inside that
 * box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenveZa.ElreVia.DralaTia.WinForms
{
    public class RotatableLabel : Label
    {
        public int RotateAngle { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            double DegToRad(double angle) => (Math.PI * angle) / 180;
            Brush brush = new SolidBrush(this.ForeColor);
            // The parent's height is used as the wrapping width, so the label needs a parent
            // before it paints.
            SizeF textSize = e.Graphics.MeasureString(this.Text, this.Font, this.Parent.Height);
            // Brings any angle into 0 to 359, so -90 becomes 270 and 450 becomes 90.
            int tempAngle = (this.RotateAngle % 360 + 360) % 360;
            double radians = DegToRad(tempAngle);
            int deltaX = (int)Math.Ceiling(textSize.Height * Math.Sin(radians));
            int transX = (int)Math.Ceiling(textSize.Width * Math.Cos(radians));
            int deltaY = (int)Math.Ceiling(textSize.Width * Math.Sin(radians));
            int transY = (int)Math.Ceiling(textSize.Height * Math.Cos(radians));
            int totalWidth = Math.Abs(deltaX) + Math.Abs(transX);
            int totalHeight = Math.Abs(deltaY) + Math.Abs(transY);
            this.Width = totalWidth;
            this.Height = totalHeight;
            int quadrant = tempAngle >= 0 && tempAngle < 90 ? 1 : tempAngle >= 90 && tempAngle < 180 ? 2 : tempAngle >= 180 && tempAngle < 270 ? 3 : tempAngle >= 270 && tempAngle < 360 ? 4 : 0;
            int translatedWidth = 0;
            int translateHeight = 0;
            // Rotation turns the text about its top-left corner, so the origin is moved to where
            // that corner must sit in the box. At 180° the text runs left and up, so quadrant 3
            // moves the origin to the bottom right.
            if (quadrant == 1)
            {
                translatedWidth = Math.Abs(deltaX);
            }
            else if (quadrant == 2)
            {
                translatedWidth = totalWidth;
                translateHeight = Math.Abs(transY);
            }
            else if (quadrant == 3)
            {
                translatedWidth = Math.Abs(transX);
                translateHeight = totalHeight;
            }
            else if (quadrant == 4)
            {
                translateHeight = Math.Abs(deltaY);
            }
            e.Graphics.TranslateTransform(translatedWidth, translateHeight);
            e.Graphics.RotateTransform(RotateAngle);
            e.Graphics.DrawString(this.Text, this.Font, brush, 0, 0);
        }
    }
}
