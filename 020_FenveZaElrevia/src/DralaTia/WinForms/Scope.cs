using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace FenveZa.ElreVia.DralaTia.WinForms
{
    /// <summary>
    /// Scrolling chart: a background thread samples Value into a queue every SampleInterval ms, and
    /// a UI timer repaints the newest points from the right edge leftwards.
    /// </summary>
    public class Scope : Control
    {
        /// <summary>
        /// Max queue length
        /// </summary>
        private const int QueueLength = 10000;

        /// <summary>
        /// Bounds of the graph area.
        /// </summary>
        private Rectangle _graphBounds;

        /// <summary>
        /// Inner bounds of graph area, inside any border.
        /// </summary>
        private Rectangle _graphInnerBounds;

        /// <summary>
        /// Y-axis scaling factor.
        /// </summary>
        private double _graphYInterval;

        /// <summary>
        /// X-axis offset for zer point.
        /// </summary>
        private int _graphZeroPoint;

        /// <summary>
        /// Vertical grid line horizontal offset.
        /// </summary>
        private int _gridHorizontalOffset;

        /// <summary>
        /// Horizontal offset to draw grid lines to prevent them from dancing
        /// around.
        /// </summary>
        private int _gridHorizontalOffsetToDraw;

        /// <summary>
        /// Maximum value.
        /// </summary>
        private double _maximumValue;

        /// <summary>
        /// Minimum value.
        /// </summary>
        private double _minimumValue;

        /// <summary>
        /// Queue thread execution flag.
        /// </summary>
        private bool _processQueue;

        /// <summary>
        /// Queue thread.
        /// </summary>
        private Thread _queueManager;

        /// <summary>
        /// Refresh timer.
        /// </summary>
        private System.Windows.Forms.Timer _refreshTimer;

        /// <summary>
        /// Scale mode.
        /// </summary>
        private ScopeScaleMode _scaleMode;

        /// <summary>
        /// Show x-axis labels.
        /// </summary>
        private bool _showXAxisLabels;

        /// <summary>
        /// Sub text.
        /// </summary>
        private string _subText;

        /// <summary>
        /// Sub text font.
        /// </summary>
        private Font _subTextFont;

        /// <summary>
        /// Complete height of the text and subtext.
        /// </summary>
        private int _totalTextHeight;

        /// <summary>
        /// Complete height of any x-axis labels.
        /// </summary>
        private int _totalXAxisLabelHeight;

        /// <summary>
        /// Queue of values.
        /// </summary>
        private Queue<double> _values;

        /// <summary>
        /// Array of values to paint.
        /// </summary>
        private List<double> _valuesToPaint;

        /// <summary>
        /// Value to queue next.
        /// </summary>
        private double _valueToQueue;

        /// <summary>
        /// X-axis maximum value.
        /// </summary>
        private DateTime _xAxisRightTime;

        /// <summary>
        /// X-axis minimum value.
        /// </summary>
        private DateTime _xAxisLeftTime;

        /// <summary>
        /// Show values inside graph area, in topn left of graph area.
        /// </summary>
        private bool _yAxisLabelsInside;

        /// <summary>
        /// Units associated with the scope's value
        /// </summary>
        private string _units;

        /// <summary>
        /// Initializes a new instance of the Scope class.
        /// </summary>
        public Scope()
        {
            // The sub-text font starts as a copy of the control font so later changes to Font do
            // not alter it.
            this._subTextFont = this.Font.Clone() as Font;
            this.DoubleBuffered = true;
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            this._values = new Queue<double>();
            // The queue always starts with a single 0 so the first paint has a value to scale
            // against.
            this._values.Enqueue(0);
            this._refreshTimer = new System.Windows.Forms.Timer();
            this._refreshTimer.Tick += this._refreshTimer_Tick;
            // Repaint runs at the same rate as sampling.
            this._refreshTimer.Interval = this._sampleInterval;
        }

        /// <summary>
        /// Gets or sets how many data to should be skipped before plotting (i.e.
        /// two means plot every 2nd data etc.).
        /// </summary>
        public int DataPlotInterval
        {
            get
            {
                return this._dataPlotInterval;
            }

            set
            {
                // Changing the spacing clears the history because old points would otherwise be
                // drawn at the wrong x positions.
                this._dataPlotInterval = value;
                this.Clear();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the areammunder the graph
        /// will be filled.
        /// </summary>
        public bool Filled
        {
            get
            {
                return this._filled;
            }

            set
            {
                this._filled = value;
            }
        }

        /// <summary>
        /// Gets or sets the foreground color.
        /// </summary>
        public override Color ForeColor
        {
            get
            {
                // When disabled, the trace, axes and labels all draw in gray.
                if (Enabled == false)
                {
                    return Color.Gray;
                }
                else
                {
                    return base.ForeColor;
                }
            }

            set
            {
                base.ForeColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the graph back color.
        /// </summary>
        public Color GraphBackColor
        {
            get
            {
                if (Enabled)
                {
                    return this._graphBackColor;
                }
                else
                {
                    return Color.FromArgb(240, 240, 240);
                }
            }

            set
            {
                this._graphBackColor = value;
            }
        }

        /// <summary>
        /// Gets or sets length of a grid square.
        /// </summary>
        public int GridSpacing
        {
            get
            {
                return this._gridSpacing;
            }

            set
            {
                this._gridSpacing = value;
            }
        }

        /// <summary>
        /// Gets or sets max of the scale.
        /// </summary>
        public double MaximumValue
        {
            get
            {
                return this._maximumValue;
            }

            set
            {
                // Ignored in modes where the maximum is computed from data; in Latch and ScaleBoth
                // the assignment has no effect.
                if (this._scaleMode == ScopeScaleMode.None || this._scaleMode == ScopeScaleMode.ScaleMin)
                {
                    this._maximumValue = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets min of the scale.
        /// </summary>
        public double MinimumValue
        {
            get
            {
                return this._minimumValue;
            }

            set
            {
                // Ignored in modes where the minimum is computed from data.
                if (this._scaleMode == ScopeScaleMode.None || this._scaleMode == ScopeScaleMode.ScaleMax)
                {
                    this._minimumValue = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets how often to sample (in milliseconds).
        /// </summary>
        public int SampleInterval
        {
            get
            {
                return this._sampleInterval;
            }

            set
            {
                this._sampleInterval = value;
                // The history is cleared because the x-axis time span depends on this interval.
                this._refreshTimer.Interval = this._sampleInterval;
                this.Clear();
            }
        }

        /// <summary>
        /// Gets or sets mode of scaling the maximum and minimum values of the
        /// scale.
        /// </summary>
        public ScopeScaleMode ScaleMode
        {
            get
            {
                return this._scaleMode;
            }

            set
            {
                this._scaleMode = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show a border around the
        /// control.
        /// </summary>
        public bool ShowBorder
        {
            get
            {
                return this._showBorder;
            }

            set
            {
                if (this._showBorder != value)
                {
                    this._showBorder = value;
                    this.CalculateSizes();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show grid lines.
        /// </summary>
        public bool ShowGrid
        {
            get
            {
                return this._showGrid;
            }

            set
            {
                this._showGrid = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show x-axis time.
        /// </summary>
        public bool ShowXAxisLabels
        {
            get
            {
                return this._showXAxisLabels;
            }

            set
            {
                this._showXAxisLabels = value;
                this.CalculateTextHeight();
            }
        }

        /// <summary>
        /// Gets or sets sub text.
        /// </summary>
        public string SubText
        {
            get
            {
                return this._subText;
            }

            set
            {
                this._subText = value;
                this.CalculateTextHeight();
            }
        }

        /// <summary>
        /// Gets or sets font of the sub text.
        /// </summary>
        public Font SubTextFont
        {
            get
            {
                return this._subTextFont;
            }

            set
            {
                this._subTextFont = value;
            }
        }

        /// <summary>
        /// Gets or sets text of this control.
        /// </summary>
        public override string Text
        {
            get
            {
                return base.Text;
            }

            set
            {
                base.Text = value;
                this.CalculateTextHeight();
            }
        }

        /// <summary>
        /// Gets or sets the units associated with the scope's value
        /// </summary>
        public string Units
        {
            get
            {
                return this._units;
            }

            set
            {
                this._units = value;
            }
        }

        /// <summary>
        /// Gets or sets the value to be added to the queue, also sets
        /// calculations to correctly display what is being rendered within the
        /// scope.
        /// </summary>
        public double Value
        {
            get
            {
                return this._valueToQueue;
            }

            // Only stores the value; the sampling thread picks up whatever is current at its next
            // tick, so changes between ticks are lost.
            set
            {
                this._valueToQueue = value;
            }
        }

        /// <summary>
        /// Get or sets the string format format of values used in 
        /// maximum and minimum scales.
        /// </summary>
        public string ValueStringFormat
        {
            get
            {
                return this._valueStringFormat;
            }
            set
            {
                this._valueStringFormat = value;
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether to show max and min values
        /// inside graph area in topn left of graph area.
        /// </summary>
        public bool YAxisLabelsInside
        {
            get
            {
                return this._yAxisLabelsInside;
            }

            set
            {
                this._yAxisLabelsInside = value;
            }
        }

        /// <summary>
        /// Thread to extract this data into the value queue.
        /// </summary>
        private void _queueManager_Thread()
        {
            try
            {
                Stopwatch sw = new Stopwatch();
                while (this._processQueue)
                {
                    sw.Restart();
                    // The queue is locked because the paint code copies it on the UI thread.
                    lock (this._values)
                    {
                        this._values.Enqueue(this._valueToQueue);
                        // Keeps at most QueueLength samples, dropping the oldest.
                        if (this._values.Count > QueueLength)
                        {
                            this._values.Dequeue();
                        }

                        // Latch only widens the range, never narrows it, until Clear resets it.
                        if (this._scaleMode == ScopeScaleMode.Latch && Enabled)
                        {
                            double minimum = this._values.Min();
                            double maximum = this._values.Max();
                            if (maximum > this._maximumValue)
                            {
                                this._maximumValue = maximum;
                            }

                            if (minimum < this._minimumValue)
                            {
                                this._minimumValue = minimum;
                            }
                        }
                    }

                    // Grid offset advances by one plot step per sample, wrapping at the spacing so
                    // vertical lines scroll with the data.
                    this._gridHorizontalOffset += this._dataPlotInterval;
                    if (this._gridHorizontalOffset >= this._gridSpacing)
                    {
                        this._gridHorizontalOffset %= this._gridSpacing;
                    }

                    sw.Stop();
                    // Sleep is shortened by the time spent in the loop, so samples keep a steady
                    // period.
                    TimeSpan sleepTime = new TimeSpan(0, 0, 0, 0, this._sampleInterval);
                    sleepTime = sleepTime.Subtract(sw.Elapsed);
                    if (sleepTime.Ticks > 0)
                    {
                        Thread.Sleep(sleepTime);
                    }
                }
            }
            catch (ThreadAbortException)
            {
            }
        }

        /// <summary>
        /// Refresh timer.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event argument.</param>
        private void _refreshTimer_Tick(object sender, EventArgs e)
        {
            if (Enabled)
            {
                this.Refresh();
            }
        }

        /// <summary>
        /// Calculate all the size values.
        /// </summary>
        private void CalculateSizes()
        {
            // The graph area excludes the title block on top, the time labels below and the
            // y-label column on the right.
            int height = this.Height - this._totalTextHeight - this._totalXAxisLabelHeight;
            int width = this.Width - CalculateTextWidth();

            this._graphBounds = new Rectangle(0, this._totalTextHeight, width, height);
            // The inner area is one pixel smaller on each side when a border is drawn.
            this._graphInnerBounds = this._showBorder ? Rectangle.Inflate(this._graphBounds, -1, -1) : this._graphBounds;
        }

        /// <summary>
        /// Calculate any text heights.
        /// </summary>
        private void CalculateTextHeight()
        {
            if (this.IsDisposed)
            {
                return;
            }

            this._totalTextHeight = 0;
            this._totalXAxisLabelHeight = 0;
            using (var g = this.CreateGraphics())
            {
                this._totalTextHeight += (int)g.MeasureString(this.Text, this.Font).Height;
                this._totalTextHeight += (int)g.MeasureString(this._subText, this._subTextFont).Height;
                if (this._totalTextHeight > 0)
                {
                    // Three pixels of spacing are added below the text only when some text exists.
                    this._totalTextHeight += 3;
                }
                if (this._showXAxisLabels)
                {
                    this._totalXAxisLabelHeight += (int)g.MeasureString("0", this.indicesFont).Height + 2;
                }
            }
        }

        /// <summary>
        /// Calculate broadest text that will be displayed on the y-axis.
        /// </summary>
        /// <returns>The width of the broadest text.</returns>
        private int CalculateTextWidth()
        {
            if (this.IsDisposed)
            {
                return 0;
            }

            if (this._yAxisLabelsInside)
            {
                return 0;
            }

            using (var g = this.CreateGraphics())
            {
                // The column is sized to the wider of the max and min labels plus 3 pixels.
                int maxWidth = (int)g.MeasureString(this._maximumValue.ToString(this._valueStringFormat), this.indicesFont).Width;
                int minWidth = (int)g.MeasureString(this._minimumValue.ToString(this._valueStringFormat), this.indicesFont).Width;
                if (minWidth > maxWidth)
                {
                    maxWidth = minWidth;
                }

                return maxWidth + 3;
            }
        }

        /// <summary>
        /// Dispose of this control.
        /// </summary>
        /// <param name="disposing">Dispose of resources; true or false.</param>
        protected override void Dispose(bool disposing)
        {
            // The sampling thread is stopped before the handle goes away.
            this.Stop();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Paint event handler.
        /// </summary>
        /// <param name="e">The arguments for this event.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                // With AllPaintingInWmPaint set, the background is painted here rather than in a
                // separate message.
                if (GetStyle(ControlStyles.AllPaintingInWmPaint))
                {
                    this.OnPaintBackground(e);
                }

                this.OnPaintForeground(e);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Raises the PaintBackground event.
        /// </summary>
        /// <param name="pevent">Paint event arguments.</param>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            base.OnPaintBackground(pevent);

            using (var b = new SolidBrush(this.GraphBackColor))
            {
                pevent.Graphics.FillRectangle(b, this._graphBounds);
            }
        }

        /// <summary>
        /// Paint foreground of this control.
        /// </summary>
        /// <param name="e">Paint event arguements.</param>
        protected virtual void OnPaintForeground(PaintEventArgs e)
        {
            if (!this.DesignMode && this._graphInnerBounds.Width > 0)
            {
                e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
                e.Graphics.CompositingQuality = CompositingQuality.HighQuality;
                e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                if (this.Enabled)
                {
                    if (this._values.Count > 0)
                    {
                        // Number of samples that fit the width at one per DataPlotInterval pixels,
                        // plus one so both edges are covered.
                        int itemsAbleToDraw = this._graphInnerBounds.Width / this._dataPlotInterval + 1;
                        lock (this._values)
                        {
                            // Only the newest samples that fit are copied, so auto-scaling follows
                            // the visible part.
                            this._valuesToPaint = this._values.Count <= itemsAbleToDraw ? this._values.ToList() : this._values.ToList().GetRange(this._values.Count - itemsAbleToDraw, itemsAbleToDraw);
                        }

                        if (this._scaleMode == ScopeScaleMode.ScaleBoth || this._scaleMode == ScopeScaleMode.ScaleMax || this._scaleMode == ScopeScaleMode.ScaleFromZero)
                        {
                            this._maximumValue = this._valuesToPaint.Max();
                        }

                        if (this._scaleMode == ScopeScaleMode.ScaleBoth || this._scaleMode == ScopeScaleMode.ScaleMin || this._scaleMode == ScopeScaleMode.ScaleFromZero)
                        {
                            this._minimumValue = this._valuesToPaint.Min();
                        }

                        if (this._scaleMode == ScopeScaleMode.ScaleFromZero)
                        {
                            // ScaleFromZero keeps 0 inside the range so the zero axis is always
                            // visible.
                            if (this._minimumValue > 0)
                            {
                                this._minimumValue = 0;
                            }

                            if (this._maximumValue < 0)
                            {
                                this._maximumValue = 0;
                            }
                        }

                        // Recomputed each paint because the y-label widths change with the min and
                        // max.
                        this.CalculateSizes();
                    }

                    this._xAxisRightTime = DateTime.Now;
                    // Left time covers the samples that fit across the graph width.
                    this._xAxisLeftTime = this._xAxisRightTime - TimeSpan.FromMilliseconds((double)this._graphInnerBounds.Width / this.DataPlotInterval * this.SampleInterval);
                    // The offset is copied here so the lines stay still while disabled.
                    this._gridHorizontalOffsetToDraw = this._gridHorizontalOffset;
                }

                double scale = this._maximumValue - this._minimumValue;
                // Pixels per unit; a zero or negative span is treated as 1 to avoid dividing by
                // zero. Example: height 101, range 0 to 50 gives 2 pixels per unit.
                this._graphYInterval = (this._graphInnerBounds.Height - 1) / (scale > 0 ? scale : 1);
                // The y pixel of value 0. Example: bottom 100, interval 2, minimum -10 gives 100 -
                // 1 - 20 = 79.
                this._graphZeroPoint = this._graphInnerBounds.Bottom - 1 - (int)(this._graphYInterval * -this._minimumValue);

                // draw grid
                if (this._showGrid)
                {
                    // Horizontal lines are laid out from the zero line both up and down so one
                    // line always sits on zero.
                    for (int y = this._graphZeroPoint; y > this._graphInnerBounds.Top; y = y - this._gridSpacing)
                    {
                        e.Graphics.DrawLine(ColorScheme.GraphGridColorPen, this._graphInnerBounds.Left, y, this._graphInnerBounds.Right - 1, y);
                    }

                    for (int y = this._graphZeroPoint; y < this._graphInnerBounds.Bottom; y = y + this._gridSpacing)
                    {
                        e.Graphics.DrawLine(ColorScheme.GraphGridColorPen, this._graphInnerBounds.Left, y, this._graphInnerBounds.Right - 1, y);
                    }

                    for (int x = this._graphInnerBounds.Right - 1 - this._gridHorizontalOffsetToDraw; x >= this._graphInnerBounds.Left; x = x - this._gridSpacing)
                    {
                        e.Graphics.DrawLine(ColorScheme.GraphGridColorPen, x, this._graphInnerBounds.Top, x, this._graphInnerBounds.Bottom - 1);
                    }
                }

                // The zero axis is drawn only when it falls strictly inside the area, not on the
                // border.
                if (this._graphZeroPoint > this._graphInnerBounds.Top + 1 && this._graphZeroPoint < this._graphInnerBounds.Bottom - 1)
                {
                    // draw zero axis
                    using (Pen p = new Pen(this.ForeColor, 0.5f))
                    {
                        e.Graphics.DrawLine(p, this._graphInnerBounds.Left, this._graphZeroPoint, this._graphInnerBounds.Right - 1, this._graphZeroPoint);
                    }
                }

                // work out points to paint
                List<Point> points = new List<Point>();
                if (this._valuesToPaint != null)
                {
                    for (int i = this._valuesToPaint.Count - 1; i >= 0; i--)
                    {
                        double value = this._valuesToPaint[i];

                        if (this._scaleMode == ScopeScaleMode.None)
                        {
                            // With fixed scaling, values are clamped so the trace stays inside the
                            // area.
                            if (value > this._maximumValue)
                            {
                                value = this._maximumValue;
                            }
                            else if (value < this._minimumValue)
                            {
                                value = this._minimumValue;
                            }
                        }

                        // Index 0 is the newest sample, placed at the right edge and moving left.
                        int dataPosition = this._valuesToPaint.Count - 1 - i;
                        int horizontalOffset = this._graphInnerBounds.Right - 1 - (this._dataPlotInterval * dataPosition);

                        value = value - this._minimumValue;
                        points.Add(new Point(horizontalOffset, this._graphInnerBounds.Bottom - 1 - (int)(this._graphYInterval * value)));
                    }
                }

                // draw points
                using (Pen p = new Pen(this.ForeColor, 1f))
                {
                    if (points.Count > 1 && this._valuesToPaint != null)
                    {
                        e.Graphics.DrawLines(p, points.ToArray());

                        // fill area under graph
                        if (this._filled)
                        {
                            // Two closing points drop down to the zero line so the fill runs
                            // between the trace and zero.
                            points.Add(new Point(this._graphInnerBounds.Right - (this._dataPlotInterval * (this._valuesToPaint.Count - 1)), this._graphZeroPoint));
                            points.Add(new Point(this._graphInnerBounds.Right, this._graphZeroPoint));
                            using (var brush = new SolidBrush(Color.FromArgb(64, this.ForeColor.R, this.ForeColor.G, this.ForeColor.B)))
                            {
                                e.Graphics.FillPolygon(brush, points.ToArray());
                            }
                        }
                    }

                    // draw border on top of area under graph
                    if (this._showBorder)
                    {
                        e.Graphics.DrawRectangle(p, this._graphBounds.X, this._graphBounds.Y, this._graphBounds.Width - 1, this._graphBounds.Height - 1);
                    }
                }

                using (System.Drawing.Pen Pen2 = new System.Drawing.Pen(this.GraphBackColor, 3f))
                {
                    using (SolidBrush Brush = new SolidBrush(this.ForeColor))
                    {
                        if (this._yAxisLabelsInside)
                        {
                            //// Draw maximum value on scale
                            System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
                            // Inside labels are drawn as paths with a thick outline in the graph
                            // back color so they stay readable over the trace.
                            gp.AddString(this._maximumValue.ToString(this._valueStringFormat), this.indicesFont.FontFamily, (int)FontStyle.Bold, e.Graphics.DpiY * this.indicesFont.Size / 72, new Point(3, this._graphInnerBounds.Top - 1), new StringFormat());
                            e.Graphics.DrawPath(Pen2, gp);
                            e.Graphics.FillPath(Brush, gp);

                            //// Draw Minimum value on scale
                            gp = new System.Drawing.Drawing2D.GraphicsPath();
                            gp.AddString(this._minimumValue.ToString(this._valueStringFormat), this.indicesFont.FontFamily, (int)FontStyle.Bold, e.Graphics.DpiY * this.indicesFont.Size / 72, new Point(3, this._graphInnerBounds.Bottom - 17), new StringFormat());
                            e.Graphics.DrawPath(Pen2, gp);
                            e.Graphics.FillPath(Brush, gp);
                        }
                        else
                        {
                            e.Graphics.DrawString(this._maximumValue.ToString(this._valueStringFormat), this.indicesFont, Brush, new Point(this._graphInnerBounds.Width + 3, this._graphInnerBounds.Top - 1));
                            e.Graphics.DrawString(this._minimumValue.ToString(this._valueStringFormat), this.indicesFont, Brush, new Point(this._graphInnerBounds.Width + 3, this._graphInnerBounds.Bottom - 17));
                        }

                        if (this._showXAxisLabels)
                        {
                            // The right label is right-aligned using its measured width.
                            var maxWidth = (int)e.Graphics.MeasureString(this._xAxisRightTime.ToString("HH:mm:ss.fff"), this.indicesFont).Width;
                            e.Graphics.DrawString(this._xAxisLeftTime.ToString("HH:mm:ss.fff"), this.indicesFont, Brush, new Point(0, this.Height - 16));
                            e.Graphics.DrawString(this._xAxisRightTime.ToString("HH:mm:ss.fff"), this.indicesFont, Brush, new Point(this.Width - maxWidth - 2, this.Height - 16));
                        }
                        if (!string.IsNullOrEmpty(this.Text))
                        {
                            e.Graphics.DrawString(this.Text, this.Font, ColorScheme.TextForeColorBrush, new Point(0, 0));
                        }

                        if (!string.IsNullOrEmpty(this.SubText))
                        {
                            e.Graphics.DrawString(this.SubText, this.SubTextFont, ColorScheme.SubtitleForeColorBrush, new Point(0, 15));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Size Changed event handler.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            this.CalculateSizes();
        }

        /// <summary>
        /// Clear the control.
        /// </summary>
        public void Clear()
        {
            this._gridHorizontalOffset = 0;
            this._minimumValue = 0;
            this._maximumValue = 0;
            lock (this._values)
            {
                this._values = new Queue<double>();
                this._values.Enqueue(0);
            }
        }

        /// <summary>
        /// Pause the control.
        /// </summary>
        public void Pause()
        {
            this._refreshTimer.Stop();
        }

        /// <summary>
        /// Start the control.
        /// </summary>
        public void Start()
        {
            if (!this._processQueue && this._queueManager == null)
            {
                this._refreshTimer.Start();

                this._processQueue = true;
                this._queueManager = new Thread(new ThreadStart(this._queueManager_Thread));
                this._queueManager.Start();
            }
        }

        /// <summary>
        /// Stop the control.
        /// </summary>
        public void Stop()
        {
            this._processQueue = false;
            this._refreshTimer.Stop();

            if (this._queueManager != null)
            {
                if (!this._queueManager.Join(1000))
                {
                    this._queueManager.Abort();
                }

                this._queueManager = null;
            }
        }
        private int _dataPlotInterval = 1;

        /// <summary>
        /// Fill area under data.
        /// </summary>
        private bool _filled = true;

        /// <summary>
        /// Graph back color.
        /// </summary>
        private Color _graphBackColor = ColorScheme.GraphBackColor;

        /// <summary>
        /// Spacing of the grid squares.
        /// </summary>
        private int _gridSpacing = 20;

        /// <summary>
        /// Font to use for indices.
        /// </summary>
        private Font indicesFont = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point,
    ((byte)(0)));

        /// <summary>
        /// How often to sample data (in milliseconds).
        /// </summary>
        private int _sampleInterval = 50;

        /// <summary>
        /// Show border.
        /// </summary>
        private bool _showBorder = true;

        /// <summary>
        /// Show grid.
        /// </summary>
        private bool _showGrid = true;

        /// <summary>
        /// A string representatiojn of how value values should be shown in the scale.
        /// </summary>
        private string _valueStringFormat = "N";

    }
}
