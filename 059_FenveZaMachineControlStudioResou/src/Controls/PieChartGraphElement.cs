/*
 * Draws a ring chart in which each value in Segments is a coloured arc sized by its share of
 * TotalValue, with the rest of the circle in an empty colour. An inner disc shows the control Text
 * above a percentage. Setting Segments turns the values into degrees once. Painting and mouse
 * hit-testing both walk those stored angles clockwise from twelve o'clock. Moving the mouse maps
 * the cursor angle onto the running angle sums to set SelectedIndex, which repaints with the
 * hovered arc highlighted and raises SelectedIndexChanged. OnSizeChanged builds the square outer
 * rectangle and inner disc that painting draws into.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using FenveZa.ElreVia.DralaTia;

namespace FenveZa.MachineControlStudio.ResourceMonitor.Controls
{
    public class PieChartGraphElement : Control
    {
        private SolidBrush _backColorBrush;
        /// <summary>
        /// Square bounds of the outer circle, computed in OnSizeChanged from the shorter side and
        /// Padding.
        /// </summary>
        private Rectangle _drawTarget;
        private SolidBrush _emptyColorBrush;
        /// <summary>
        /// Bounds of the hole, inset 18% from each side of _drawTarget; filled with the back colour
        /// and used as the text area.
        /// </summary>
        private Rectangle _innerDrawTarget;

        /// <summary>
        /// When positive, a percentage above this value is shown as "&gt;cap%" instead of the
        /// number.
        /// </summary>
        private int _percentageCap;
        /// <summary>
        /// Sweep in degrees for each entry of _segments, same order; rebuilt only by the Segments
        /// setter.
        /// </summary>
        private List<float> _segmentAngles = new List<float>();
        private List<long> _segments = new List<long>();
        /// <summary>
        /// -1 means no segment is selected.
        /// </summary>
        private int _selectedSegment = -1;

        private Font _textTopFont;
        private Font _textMiddleFont;
        private Font _textBottomFont;
        private StringFormat _textStringFormat;

        /// <summary>
        /// Denominator for both the arc angles and the centre percentage; zero falls back to the
        /// segment sum.
        /// </summary>
        private long _totalValue;

        public PieChartGraphElement()
        {
            DoubleBuffered = true;
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor |
                     ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);

            // The inner disc is filled with this brush, so the BackColor override replaces it to
            // keep the disc matching the control.
            _backColorBrush = new SolidBrush(BackColor);
            _drawTarget = new Rectangle();
            _emptyColorBrush = new SolidBrush(ColorScheme.EmptyColor);
            _innerDrawTarget = new Rectangle();
            _textTopFont = new Font("Segoe UI", 34f, FontStyle.Bold, GraphicsUnit.Point, 0);
            _textMiddleFont = new Font("Segoe UI", 65f, FontStyle.Bold, GraphicsUnit.Point, 0);
            _textBottomFont = new Font("Segoe UI", 24f, FontStyle.Bold, GraphicsUnit.Point, 0);
            _textStringFormat = new StringFormat {Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center};

            // Hover is the only way the selection changes from the UI.
            MouseLeave += PieChart_MouseLeave;
            MouseMove += PieChart_MouseMove;
        }

        ~PieChartGraphElement()
        {
            _backColorBrush.Dispose();
            _emptyColorBrush.Dispose();
            _textTopFont.Dispose();
            _textMiddleFont.Dispose();
            _textBottomFont.Dispose();
            _textStringFormat.Dispose();
        }

        /// <summary>
        /// A new brush is made on every set so the painted inner disc follows the new colour.
        /// </summary>
        public override Color BackColor
        {
            get => base.BackColor;
            set
            {
                base.BackColor = value;
                _backColorBrush = new SolidBrush(BackColor);
            }
        }

        public int PercentageCap
        {
            get => _percentageCap;
            set => _percentageCap = value;
        }

        /// <summary>
        /// Angles are computed from TotalValue at assignment time, so TotalValue must be set before
        /// Segments or the angles use the old total. A total of zero measures them against the
        /// segment sum, as the centre text does.
        /// </summary>
        public List<long> Segments
        {
            get => _segments;
            set
            {
                // Null becomes an empty list, so painting and the getter never see null; Clear
                // relies on this.
                _segments = value ?? new List<long>();

                _segmentAngles = new List<float>();

                // With a total of zero the segment sum is used, and a sum of zero gives no angle,
                // so the division never yields infinity or NaN.
                var totalCasted = (double) (_totalValue == 0 ? _segments.Sum() : _totalValue);

                foreach (var segmentValue in _segments)
                {
                    _segmentAngles.Add(totalCasted == 0 ? 0f : (float) (segmentValue / totalCasted * 360));
                }
            }
        }

        /// <summary>
        /// A changed index repaints before the event is raised, so handlers run after the new
        /// highlight is drawn; assigning the same index still repaints once.
        /// </summary>
        public int SelectedIndex
        {
            get => _selectedSegment;
            set
            {
                if (_selectedSegment != value)
                {
                    _selectedSegment = value;

                    Refresh();

                    SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
                }

                Refresh();
            }
        }

        /// <summary>
        /// Painting reads this directly for the percentage, so a change shows in the text at once,
        /// while arc angles change only when Segments is assigned again.
        /// </summary>
        public long TotalValue
        {
            get => _totalValue;
            set => _totalValue = value;
        }

        /// <summary>
        /// Raised only when SelectedIndex takes a different value, including the change to -1 on
        /// mouse leave.
        /// </summary>
        public event EventHandler SelectedIndexChanged;

        private void PieChart_MouseLeave(object sender, EventArgs e)
        {
            SelectedIndex = -1;

            Refresh();
        }

        /// <summary>
        /// Turns the cursor into an angle measured clockwise from straight up around the control
        /// centre. Y is flipped so up is positive and Atan2 takes x first, giving 0 above, 90 to
        /// the right, 180 below and -90 to the left, which becomes 270. Distance from the centre is
        /// not checked, so the angle alone picks the segment.
        /// </summary>
        private void PieChart_MouseMove(object sender, MouseEventArgs e)
        {
            var mousePointX = e.X - (Width / 2);
            var mousePointY = (Height / 2) - e.Y;

            var mouseAngle = Math.Atan2(mousePointX, mousePointY) * 180 / Math.PI;

            if (mouseAngle < 0)
            {
                mouseAngle += 360;
            }

            var sum = 0f;

            var resultFound = false;

            var index = 0;

            // Picks the first segment whose running end passes the angle. With angles 90 and 54, a
            // cursor at 100° gives sums 90 then 144, so index 1; beyond 144° nothing is found and
            // the selection is -1.
            for (; index < _segmentAngles.Count; index++)
            {
                sum = sum + _segmentAngles[index];

                if (sum > mouseAngle)
                {
                    resultFound = true;

                    break;
                }
            }

            SelectedIndex = resultFound ? index : -1;
        }

        /// <summary>
        /// Shrinks or grows the font by the smaller of the height and width ratios so the text fits
        /// the box. Text measuring 400×60 in 255×255 gives ratios 4.25 and 0.6375, so 34pt becomes
        /// about 21.7pt. The returned Font is new, and the caller disposes it.
        /// </summary>
        private Font ScaleFont(Graphics g, string text, Size size, Font font)
        {
            var textSize = g.MeasureString(text, font);

            var vRatio = size.Height / textSize.Height;
            var hRatio = size.Width / textSize.Width;

            var ratio = vRatio < hRatio
                ? vRatio
                : hRatio;

            var newFontSize = font.Size * ratio;

            return new Font(font.FontFamily, newFontSize, font.Style);
        }

        /// <summary>
        /// Paints the background itself because AllPaintingInWmPaint is set; an exception during
        /// painting is caught and another paint is requested.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                if (GetStyle(ControlStyles.AllPaintingInWmPaint))
                {
                    OnPaintBackground(e);
                }

                OnPaintForeground(e);
            }
            catch
            {
                Invalidate();
            }
        }

        protected virtual void OnPaintForeground(PaintEventArgs e)
        {
            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            e.Graphics.CompositingQuality = CompositingQuality.HighQuality;
            e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;

            // GDI+ angles run clockwise from three o'clock, so -90 is twelve o'clock, the same
            // zero the hit test uses.
            var startAngle = -90f;

            for (var index = 0; index < _segmentAngles.Count; index++)
            {
                var sweepAngle = _segmentAngles[index];
                // Each arc starts one degree late and is one degree shorter, leaving a one-degree
                // gap before every segment.
                var adjustedSweepAngle = sweepAngle - 1;

                // No arc may run past 269 plus the one-degree offset, i.e. past twelve o'clock.
                // Start 200 with sweep 100 gives 99, cut to 69, so the arc runs from 201 to 270.
                if (startAngle + adjustedSweepAngle > 269)
                {
                    adjustedSweepAngle = 269 - startAngle;
                }

                // Segments of two degrees or less are not drawn but still advance startAngle, so
                // they show as background-coloured gaps.
                if (sweepAngle > 2)
                {
                    if (Enabled == false)
                    {
                        e.Graphics.FillPie(ColorScheme.DisabledColorBrush, _drawTarget, startAngle + 1, adjustedSweepAngle);
                    }
                    else
                    {
                        if (index == _selectedSegment)
                        {
                            e.Graphics.FillPie(ColorScheme.HighlightBackColorBrush, _drawTarget, startAngle + 1, adjustedSweepAngle);
                        }
                        else
                        {
                            using (var chartBrush = new SolidBrush(ColorScheme.GetChartColor(index)))
                            {
                                e.Graphics.FillPie(chartBrush, _drawTarget, startAngle + 1, adjustedSweepAngle);
                            }
                        }
                    }
                }

                startAngle += sweepAngle;

                // Once segments reach the top, remaining ones are skipped, so values summing above
                // the total cannot wrap around.
                if (startAngle >= 269)
                {
                    break;
                }
            }

            // Fills from the end of the last segment back to the top. After 144° of segments
            // startAngle is 54, so the empty arc starts at 55 and sweeps 360 - 145 = 215 to reach
            // 270.
            if (startAngle < 269)
            {
                e.Graphics.FillPie(_emptyColorBrush, _drawTarget, startAngle + 1, 360 - (startAngle + 90 + 1));
            }

            // Covering the centre with the back colour turns the pie into a ring.
            e.Graphics.FillEllipse(_backColorBrush, _innerDrawTarget);

            // Text is laid out on a fixed 300×300 bitmap, transparent until drawn on, and
            // stretched into the inner disc, so the layout positions stay fixed while the text
            // scales with the control.
            using (var backgroundBitmap = new Bitmap(300, 300))
            {
                using (var backgroundGraphics = Graphics.FromImage(backgroundBitmap))
                {
                    string displayText;

                    if (_segments != null && _segments.Count > 0)
                    {
                        // Sum 80 with a total of 200 gives 40, shown as "40%"; the value is
                        // truncated, so 99.9 shows "99%".
                        var sum = _segments.Sum();

                        // Percentage of TotalValue; when the total is zero the segment sum is
                        // used, giving 100%, or 0% when the sum is zero as well.
                        var unitValue = sum == 0 ? 0f : (float) sum * 100 / (_totalValue == 0 ? _segments.Sum() : _totalValue);

                        if (_percentageCap > 0 && unitValue > _percentageCap)
                        {
                            displayText = $">{PercentageCap}%";
                        }
                        else if (unitValue > 100)
                        {
                            displayText = ">100%";
                        }
                        else if (unitValue > 0 && unitValue < 1)
                        {
                            displayText = "<1%";
                        }
                        else
                        {
                            displayText = $"{(int) unitValue}%";
                        }
                    }
                    else
                    {
                        displayText = "0%";
                    }

                    // Text is fitted to 255×255 but never drawn larger than the 34pt font; it is
                    // centred at (150, 80) and the percentage at (150, 170) in bitmap coordinates.
                    using (var fontToUse = ScaleFont(backgroundGraphics, Text, new Size(255, 255), _textTopFont))
                    {
                        backgroundGraphics.DrawString(Text, fontToUse.Size < _textTopFont.Size ? fontToUse : _textTopFont,
                            Enabled ? ColorScheme.TextForeColorBrush : ColorScheme.DisabledColorBrush, new Point(150, 80), _textStringFormat);
                    }

                    backgroundGraphics.DrawString(displayText, _textMiddleFont,
                        Enabled ? ColorScheme.TextForeColorBrush : ColorScheme.DisabledColorBrush, new Point(150, 170), _textStringFormat);
                }

                e.Graphics.DrawImage(backgroundBitmap, _innerDrawTarget);
            }
        }

        /// <summary>
        /// The shorter side sets the square's size and the square is centred along the longer side.
        /// Width 200 and height 300 with no padding give (0, 49, 199, 199).
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            if (Width - Padding.Left - Padding.Right < Height - Padding.Top - Padding.Bottom)
            {
                _drawTarget = new Rectangle(Padding.Left, (Height - Width - 1) / 2 + Padding.Top,
                    Width - 1 - Padding.Left - Padding.Right, Width - 1 - Padding.Top - Padding.Bottom);
            }
            else
            {
                _drawTarget = new Rectangle((Width - Height - 1) / 2 + Padding.Left, Padding.Top, Height - 1 - Padding.Left - Padding.Right,
                    Height - 1 - Padding.Top - Padding.Bottom);
            }

            // For a 199-pixel square the inset is (int)35.82 = 35 and the size is 199 - 71 + 1 =
            // 129.
            _innerDrawTarget = new Rectangle(_drawTarget.X + (int) (_drawTarget.Width * 0.18), _drawTarget.Y + (int) (_drawTarget.Height * 0.18),
                _drawTarget.Width - (int) (_drawTarget.Width * 0.36) + 1, _drawTarget.Height - (int) (_drawTarget.Height * 0.36) + 1);
        }

        /// <summary>
        /// Empties segments and angles; TotalValue and the current selection are left as they are.
        /// </summary>
        public void Clear()
        {
            Segments = null;

            Refresh();
        }
    }
}
