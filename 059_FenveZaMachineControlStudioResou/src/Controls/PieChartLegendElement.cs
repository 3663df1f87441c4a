/*
 * Draws one legend row: a title, a sub-text line under it and a thin bar whose length is Progress
 * over Maximum, capped at full width. Heights of both text lines are measured when Text or SubText
 * is set and stored, and painting uses them to place the sub-text and the top of the bar. Mouse
 * enter and leave, or IsHovering, switch the row to a highlight background and highlight text
 * colours while enabled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FenveZa.ElreVia.DralaTia;

namespace FenveZa.MachineControlStudio.ResourceMonitor.Controls
{
    public class PieChartLegendElement : Control
    {
        /// <summary>
        /// Bar thickness in pixels.
        /// </summary>
        private const int BarHeight = 6;

        private readonly Font _subTextFont = new Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
        private bool _isHovering;

        private long _maximum;
        private long _progress;
        private Color _progressBarColor;
        /// <summary>
        /// Progress / Maximum, capped at 1; scales the bar width.
        /// </summary>
        private float _progressFloat;
        private string _subText;
        private float _subTextHeight;
        private float _textHeight;

        /// <summary>
        /// Whole-pixel sum of both text heights; the bar's top edge.
        /// </summary>
        private int _totalTextHeight;

        public PieChartLegendElement()
        {
            DoubleBuffered = true;
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor |
                     ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);

            MouseEnter += ListItem_MouseEnter;
            MouseLeave += ListItem_MouseLeave;
        }

        /// <summary>
        /// The mouse handlers set the field directly; this setter is for callers and always
        /// repaints.
        /// </summary>
        public bool IsHovering
        {
            get => _isHovering;
            set
            {
                _isHovering = value;
                Refresh();
            }
        }

        public long Maximum
        {
            get => _maximum;
            set
            {
                _maximum = value;
                SetProgressFloat();
            }
        }

        public long Progress
        {
            get => _progress;
            set
            {
                _progress = value;
                SetProgressFloat();
            }
        }

        /// <summary>
        /// Setting the colour does not repaint; it shows on the next paint.
        /// </summary>
        public Color ProgressBarColor
        {
            get => _progressBarColor;
            set => _progressBarColor = value;
        }

        public string SubText
        {
            get => _subText;
            set
            {
                _subText = value;
                CalculateTextHeight();
            }
        }

        public override string Text
        {
            get => base.Text;
            set
            {
                base.Text = value;
                CalculateTextHeight();
            }
        }

        private void ListItem_MouseEnter(object sender, EventArgs e)
        {
            _isHovering = true;
            Refresh();
        }

        private void ListItem_MouseLeave(object sender, EventArgs e)
        {
            _isHovering = false;
            Refresh();
        }

        /// <summary>
        /// Uses a temporary Graphics from the control. Heights of 17.5 and 15.2 give 32.7, stored
        /// as 32, so the bar starts at y = 32.
        /// </summary>
        private void CalculateTextHeight()
        {
            using (var g = CreateGraphics())
            {
                _textHeight = g.MeasureString(Text, Font).Height;
                _subTextHeight = g.MeasureString(_subText, _subTextFont).Height;
                _totalTextHeight = (int) (_textHeight + _subTextHeight);
            }
        }

        /// <summary>
        /// Progress 30 of 120 gives 0.25, so in a 108-pixel row the bar is (108 - 8) × 0.25 = 25
        /// pixels. Progress 150 of 100 gives 1.5, capped to 1 so the bar never passes the right
        /// margin.
        /// </summary>
        private void SetProgressFloat()
        {
            _progressFloat = _progress / (float) _maximum;

            if (_progressFloat > 1)
            {
                _progressFloat = 1;
            }

            Invalidate();
        }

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

        /// <summary>
        /// The bar is drawn here, after the hover or normal fill, with a four-pixel margin on each
        /// side.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            using (var progressBrush = new SolidBrush(_progressBarColor))
            {
                if (Enabled && _isHovering)
                {
                    pevent.Graphics.FillRectangle(ColorScheme.HighlightBackColorBrush, ClientRectangle);
                }
                else
                {
                    base.OnPaintBackground(pevent);
                }

                var barTarget = new Rectangle(4, _totalTextHeight, (int) ((Width - 8) * _progressFloat), BarHeight);

                pevent.Graphics.FillRectangle(Enabled ? progressBrush : ColorScheme.DisabledColorBrush, barTarget);
            }
        }

        /// <summary>
        /// Title at (2, 0); sub-text directly below it at the measured title height.
        /// </summary>
        protected virtual void OnPaintForeground(PaintEventArgs e)
        {
            e.Graphics.DrawString(Text, Font, Enabled ? _isHovering ? ColorScheme.HighlightTextForeColorBrush : ColorScheme.TextForeColorBrush : ColorScheme.DisabledColorBrush, 2, 0);

            e.Graphics.DrawString(_subText, Font,
                Enabled
                    ? _isHovering
                        ? ColorScheme.HighlightTextForeColorBrush
                        : ColorScheme.SubtitleForeColorBrush
                    : ColorScheme.DisabledColorBrush, 2, _textHeight);
        }
    }
}
