using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace FenveZa.Application.TraceWatchlist.Controls
{
    /// <summary>
    /// A control that displays values in binary format.
    /// </summary>
    public class BinaryViewer : UserControl
    {
        private const int ByteSpacing = 10;
        private const int TextSpacing = 5;

        private int _bitLength;

        private IContainer components;

        /// <summary>
        /// Initializes a new instance of the <see cref="BinaryViewer"/> class.
        /// </summary>
        public BinaryViewer()
        {
            InitializeComponent();
            // UserPaint plus double buffering lets OnPaint draw everything without flicker.
            // ResizeRedraw repaints whenever the bit boxes must be rescaled to a new height.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        /// <summary>
        /// Gets the foreground color of the control.
        /// </summary>
        /// <remarks>
        /// When the control is disabled, <see cref="P:System.Windows.Forms.Control.ForeColor"/> returns <see cref="Color.Gray"/>.
        /// </remarks>
        public override Color ForeColor
        {
            // Brushes and pens in OnPaintForeground read this property, so a disabled control
            // draws in gray.
            get { return Enabled ? base.ForeColor : Color.Gray; }
            set { base.ForeColor = value; }
        }

        private System.Collections.BitArray _bits;
        private System.Collections.BitArray _lastBits;
        /// <summary>
        /// bitLength may be smaller than the byte array holds. For example, a byte is widened to
        /// two bytes (16 bits), but only the low 8 bits are drawn. _lastBits is only updated while
        /// Enabled, so a disabled control keeps showing the last value it received while enabled.
        /// </summary>
        private void SetBits(byte[] value, int bitLength)
        {
            // keep last bit array to be able to show something when disabled
            if (Enabled)
                _lastBits = new System.Collections.BitArray(value);

            _bits = new System.Collections.BitArray(value);
            _bitLength = bitLength;

            Refresh();
        }

        /// <summary>
        /// Overrides <see cref="M:System.Windows.Forms.Control.OnPaint(System.Windows.Forms.PaintEventArgs)"/>.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs"/> that contains the event data.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Any exception during painting is swallowed, so a bad value never escapes from
            // WM_PAINT.
            try
            {
                if (GetStyle(ControlStyles.AllPaintingInWmPaint))
                    OnPaintBackground(e);

                OnPaintForeground(e);
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Paints the bits of the displayed value.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs"/> that contains the event data.</param>
        protected virtual void OnPaintForeground(PaintEventArgs e)
        {
            // Nothing is drawn until a value has been set for the current enabled state.
            if ((Enabled && _bits == null) || (!Enabled && _lastBits == null))
                return;

            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            e.Graphics.CompositingQuality = CompositingQuality.HighQuality;
            e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;

            string lastBitText = (_bitLength - 1).ToString();
            SizeF lastBitTextSize = e.Graphics.MeasureString(lastBitText, Font);
            SizeF bitZeroTextSize = e.Graphics.MeasureString("0", Font);

            float lastBitTextTop = (float)(Height - lastBitTextSize.Height) / 2;
            int bitSize = Height - 1;
            // Width is the highest-bit label, the "0" label, two spacings, bitSize+2 per bit and
            // ByteSpacing per full byte. For example, with Height 17, bitSize is 16, so 16 bits
            // take 16*18 + 2*10 = 308 pixels plus the labels.
            int requiredWidth = (int)Math.Ceiling(lastBitTextSize.Width) + TextSpacing + (int)Math.Ceiling(bitZeroTextSize.Width) + TextSpacing + (_bitLength * (bitSize + 2)) + ((_bitLength / 8) * ByteSpacing);
            using (SolidBrush textBrush = new SolidBrush(ForeColor))
            {
                // When the bits do not fit with a 16-pixel margin, drawing starts at a negative x.
                // This keeps bit 0 on the right visible and clips the high bits instead.
                int left = (requiredWidth + 16 > Width) ? Width - requiredWidth : 0;

                // A single bit (bool) gets no high label, because it would read "0" next to the
                // "0" label.
                if (_bitLength > 1)
                    e.Graphics.DrawString(lastBitText, Font, textBrush, new PointF(left, lastBitTextTop));

                // adjust left
                left += (int)lastBitTextSize.Width + TextSpacing;

                using (Pen boxPen = new Pen(ForeColor))
                {
                    int count = 0;
                    // BitArray numbers bits from the least significant bit of byte 0. Reversing
                    // puts the most significant bit on the left, as in written binary.
                    foreach (bool bit in (Enabled ? _bits : _lastBits).Cast<bool>().Take(_bitLength).Reverse())
                    {
                        Rectangle rect = new Rectangle(left, 0, bitSize, bitSize);
                        if (bit)
                        {
                            using (SolidBrush bitBrush = new SolidBrush(Color.FromArgb(128, ForeColor.R, ForeColor.G, ForeColor.B)))
                                e.Graphics.FillRectangle(bitBrush, rect);
                        }
                        e.Graphics.DrawRectangle(boxPen, rect);

                        left += bitSize + 2;

                        count++;
                        // A byte gap follows every 8 bits, and also follows the last bit for
                        // lengths under 8, such as a bool.
                        if (count == 8 || count == _bitLength)
                        {
                            left += ByteSpacing;
                            count = 0;
                        }
                    }
                }

                // The loop always ends with a ByteSpacing added, so it is taken back before
                // placing the "0" label.
                e.Graphics.DrawString("0", Font, textBrush, new PointF(left - ByteSpacing + TextSpacing, lastBitTextTop));
            }
        }

        /// <summary>
        /// Sets the displayed value.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetValue(bool value)
        {
            // GetBytes(bool) returns one byte, and only its lowest bit is shown.
            SetBits(BitConverter.GetBytes(value), 1);
        }

        /// <summary>
        /// Sets the displayed value.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetValue(sbyte value)
        {
            // Widening to short sign-extends, and the low 8 bits remain the two's complement
            // pattern. For example, -1 shows as eight set bits.
            SetBits(BitConverter.GetBytes((short)value), 8);
        }

        /// <summary>
        /// Sets the displayed value.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetValue(byte value)
        {
            SetBits(BitConverter.GetBytes((short)value), 8);
        }

        /// <summary>
        /// Sets the displayed value.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetValue(short value)
        {
            SetBits(BitConverter.GetBytes(value), 16);
        }

        /// <summary>
        /// Sets the displayed value.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetValue(ushort value)
        {
            SetBits(BitConverter.GetBytes(value), 16);
        }

        /// <summary>
        /// Sets the displayed value.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetValue(int value)
        {
            SetBits(BitConverter.GetBytes(value), 32);
        }
        
        /// <summary>
        /// Sets the displayed value.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetValue(uint value)
        {
            SetBits(BitConverter.GetBytes(value), 32);
        }

        /// <summary>
        /// Sets the displayed value.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetValue(long value)
        {
            SetBits(BitConverter.GetBytes(value), 64);
        }

        /// <summary>
        /// Sets the displayed value.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetValue(ulong value)
        {
            SetBits(BitConverter.GetBytes(value), 64);
        }

        /// <summary>
        /// Sets the displayed value.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetValue(float value)
        {
            // This shows the IEEE 754 bit pattern, not the integer value.
            SetBits(BitConverter.GetBytes(value), 32);
        }

        /// <summary>
        /// Sets the displayed value.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetValue(double value)
        {
            SetBits(BitConverter.GetBytes(value), 64);
        }

        /// <summary>
        /// Sets the displayed value.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetValue(object value)
        {
            if (value is bool)
            {
                SetValue((bool)value);
            }
            else if (value is sbyte)
            {
                SetValue((sbyte)value);
            }
            else if (value is byte)
            {
                SetValue((byte)value);
            }
            else if (value is short)
            {
                SetValue((short)value);
            }
            else if (value is ushort)
            {
                SetValue((ushort)value);
            }
            else if (value is int)
            {
                SetValue((int)value);
            }
            else if (value is uint)
            {
                SetValue((uint)value);
            }
            else if (value is long)
            {
                SetValue((long)value);
            }
            else if (value is ulong)
            {
                SetValue((ulong)value);
            }
            else if (value is float)
            {
                SetValue((float)value);
            }
            else if (value is double)
            {
                SetValue((double)value);
            }
            else
            {
                // Unsupported types, including null, clear _bits without a Refresh, so the old
                // drawing stays until the next paint. _lastBits is kept.
                _bits = null;
            }
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control"/> and its child controls and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // BinaryViewer
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            DoubleBuffered = true;
            Name = "BinaryViewer";
            ResumeLayout(false);
        }
    }
}
