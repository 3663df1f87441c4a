/*
 * Draws a spinner of concentric arcs, one for each ring in Rings, and animates it with a 20 ms
 * timer that starts as soon as the control is created. Each tick turns every ring by six degrees
 * times its Speed, in the direction set by Backwards, and repaints outside the designer. A ring
 * with Value -1 is drawn as a fading tail of short segments. Any other value draws one arc whose
 * length follows its position between Minimum and Maximum. Rings are laid out outward from
 * CenterSize, each one further out by its width plus RingSpacing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace FenveZa.Elrevia.Common.CustomControls
{
    /// <summary>
    /// Represents a circular progress spinner made of one or more animated rings.
    /// </summary>
    [ToolboxBitmap(typeof(ProgressBar))]
    public class MetroProgressSpinner : Control
    {
        /// <summary>
        /// Content serialization makes the designer write out the items of the list.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public List<MetroProgressSpinnerRing> Rings
        {
            get => _rings;
            set => _rings = value;
        }

        /// <summary>
        /// When set, determinate arcs never shrink below 30 degrees or grow past 330, and the
        /// indeterminate tail is shifted by 30 degrees.
        /// </summary>
        [DefaultValue(true)]
        [Category("Appearance")]
        public bool EnsureVisible
        {
            get => ensureVisible;
            set
            {
                ensureVisible = value;
                Refresh();
            }
        }

        [DefaultValue(false)]
        [Category("Appearance")]
        public bool CustomBackground
        {
            get => useCustomBackground;
            set => useCustomBackground = value;
        }

        /// <summary>
        /// Diameter of the innermost ring's bounding square. Changes to it or to RingSpacing show
        /// at the next repaint.
        /// </summary>
        public int CenterSize
        {
            get { return _centerSize; }

            set { _centerSize = value; }
        }

        public int RingSpacing
        {
            get { return _ringSpacing; }

            set { _ringSpacing = value; }
        }

        private Timer timer;

        private List<MetroProgressSpinnerRing> _rings = new List<MetroProgressSpinnerRing>();
        private int _centerSize;
        private int _ringSpacing;
        private bool useCustomBackground;
        private bool ensureVisible = true;

        public MetroProgressSpinner()
        {
            timer = new Timer();
            // Enabled at once, so the spinner runs without calling Start; Start and Stop only
            // toggle the timer.
            timer.Interval = 20;
            timer.Tick += timer_Tick;
            timer.Enabled = true;
            Width = 16;
            Height = 16;
            DoubleBuffered = true;
        }

        public void Reset()
        {
            foreach (var ring in _rings)
            {
                // Angle 270 puts the arc start at the top, because GDI+ measures angles clockwise
                // from the positive x-axis.
                ring.Value = ring.Minimum;
                ring.Angle = 270;
            }

            Refresh();
        }

        public void Start()
        {
            timer.Start();
        }

        public void Stop()
        {
            timer.Stop();
        }

        protected override void Dispose(bool disposing)
        {
            // Unhooks and disposes the timer so that no further tick repaints this control.
            if (disposing)
            {
                timer.Stop();
                timer.Tick -= timer_Tick;
                timer.Dispose();
            }

            base.Dispose(disposing);
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            if (!DesignMode)
            {
                foreach (var ring in _rings)
                {
                    // Speed 1 turns a ring 6 degrees per 20 ms tick, about 300 degrees a second;
                    // Backwards turns it the other way.
                    ring.Angle += 6 * ring.Speed * (ring.Backwards ? -1 : 1);
                }

                Refresh();
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            try
            {
                // An opaque background is cleared directly; otherwise the base handler paints it.
                // Any failure requests another repaint.
                if (BackColor.A == 255)
                {
                    e.Graphics.Clear(BackColor);

                    return;
                }

                base.OnPaintBackground(e);
            }
            catch
            {
                Invalidate();
            }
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

        protected virtual void OnPaintForeground(PaintEventArgs e)
        {
            var color = ForeColor;
            // Inset for indeterminate rings; a 16-pixel-wide control gives ceil(1.6) = 2.
            var margin = (int)Math.Ceiling(Width / 10f);

            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;

            // Top-left of the innermost ring's square. For example, a 16x16 control with
            // CenterSize 4 gives 8 - 2 - 1 = 5, a 4-pixel square centred on 7,7.
            var rectSize = (Height < Width ? Height : Width) / 2 - CenterSize / 2 - 1;
            var circleSize = CenterSize;

            foreach (var ring in _rings)
            {
                using (var pen = new Pen(color, ring.Width))
                {
                    if (ring.Value != -1)
                    {
                        float sweepAngle;
                        // For example, Value 50 in 0..100 gives ratio 0.5, which is a 180-degree
                        // sweep with or without EnsureVisible. Negating the sweep for Backwards
                        // draws it counter-clockwise.
                        float ratio = (ring.Value - ring.Minimum) / (float)(ring.Maximum - ring.Minimum);

                        if (ensureVisible)
                        {
                            sweepAngle = 30f + (300 * ratio);
                        }
                        else
                        {
                            sweepAngle = 360 * ratio;
                        }

                        if (ring.Backwards)
                        {
                            sweepAngle = -sweepAngle;
                        }

                        e.Graphics.DrawArc(pen, rectSize, rectSize, circleSize, circleSize, ring.Angle, sweepAngle);
                    }
                    else
                    {
                        // Thirteen 15-degree segments trail behind the ring angle, each with alpha
                        // 290 - arcStep * 290 / 180 in integer arithmetic, clamped to 255. Steps 0
                        // and 15 are opaque, 30 gives 242 and 180 gives 0. The segments use the
                        // control-wide square inset by margin, not the stacked ring geometry.
                        for (var arcStep = 0; arcStep <= 180; arcStep += 15)
                        {
                            var alpha = (int)((290 - (arcStep * 290 / 180)) * 1);
                            
                            if (alpha > 255)
                            {
                                alpha = 255;
                            }
                            
                            if (alpha < 0)
                            {
                                alpha = 0;
                            }
                            
                            using (var pen1 = new Pen(Color.FromArgb(alpha, pen.Color), pen.Width))
                            {
                                var a = ring.Angle + ((arcStep - (ensureVisible ? 30 : 0)) * (ring.Backwards ? 1 : -1));
                                var s = 15 * (ring.Backwards ? 1 : -1);

                                e.Graphics.DrawArc(pen1, margin, margin, Width - (2 * margin) - 1, Height - (2 * margin) - 1, a, s);
                            }
                        }
                    }
                }

                // For the next ring, the square starts further out by ring width plus spacing and
                // grows by twice that, which keeps it concentric. For example, width 2 and spacing
                // 1 turn 5 and 4 into 2 and 10.
                rectSize -= ring.Width + RingSpacing;
                circleSize += (ring.Width + RingSpacing) * 2;
            }
        }
    }
}
