/*
 * Draws a greyscale image as a button whose colours follow the mouse. Each of four 256-entry
 * colour maps pairs every opaque grey with a shade between a foreground and a background colour.
 * The current map is loaded into an ImageAttributes remap table, which is used when the image is
 * drawn. Colour setters rebuild the normal, hover and down maps through ColorStep, and the mouse
 * handlers switch between those maps and repaint. When Pulse is on, a 25 ms timer rebuilds the
 * pulse map on each tick so the background swings between ClickBackColor and BackColor, while
 * non-custom styles load window-control images from resources.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using FenveZa.ElreVia.DralaTia.Properties;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.Elrevia.Common.CustomControls
{
    /// <summary>
    /// A custom image button control.
    /// </summary>
    public class MetroImageButton : UserControl
    {
        #region Handy Stuff

        /// <summary>
        /// Entry i maps opaque grey 255 - i, so index 0 holds white and index 255 holds black.
        /// SetColorMaps fills NewColor so that white pixels take the state's background colour and
        /// black pixels come close to its foreground colour.
        /// </summary>
        private readonly ColorMap[] _colorMapNormal = new ColorMap[256];
        private readonly ColorMap[] _colorMapHover = new ColorMap[256];
        private readonly ColorMap[] _colorMapDown = new ColorMap[256];
        /// <summary>
        /// Rebuilt on every pulse timer tick, not by SetColorMaps.
        /// </summary>
        private ColorMap[] _colorMapPulse = new ColorMap[256];
        /// <summary>
        /// The map last passed to SetRemapTable. It stays null until the first BackColor assignment
        /// in the constructor runs SetDefaultState, and painting reads its entry 0 as the
        /// background colour.
        /// </summary>
        private ColorMap[] _colorMapCurrent;
        private readonly ImageAttributes _imageAttributes = new ImageAttributes();
        private Image _image;
        /// <summary>
        /// Native image bounds: the image is drawn at its own pixel size from the top-left corner,
        /// with no scaling to the control.
        /// </summary>
        private Rectangle _imageRectangle;
        private MetroImageButtonStyle _style = MetroImageButtonStyle.Custom;
        private FormWindowState _lastWindowState;
        private Form _parent;
        private bool _handlerAdded;

        private Image ImageInternal
        {
            // Keeps _imageRectangle in step with the image so painting never uses stale bounds;
            // null clears both.
            set
            {
                _image = value;

                if (_image != null)
                {
                    _imageRectangle = new Rectangle(0, 0, _image.Width, _image.Height);
                }
                else
                {
                    _imageRectangle = Rectangle.Empty;
                }
            }
        }

        /// <summary>
        /// Only the Custom style shows and accepts an image here. Other styles take theirs from
        /// resources through Style; for them the getter returns null and the setter is ignored.
        /// </summary>
        public Image Image
        {
            get
            {
                if (_style == MetroImageButtonStyle.Custom)
                {
                    return _image;
                }

                return null;
            }
            set
            {
                if (_style == MetroImageButtonStyle.Custom)
                {
                    ImageInternal = value;
                }
            }
        }

        protected ImageAttributes ImageAttributes => _imageAttributes;

        /// <summary>
        /// Changing the background rebuilds all three state maps and drops back to the normal map,
        /// so any hover or pressed look is replaced.
        /// </summary>
        public override Color BackColor
        {
            get { return base.BackColor; }
            set
            {
                base.BackColor = value;

                SetColorMaps();
                SetDefaultState();
            }
        }

        /// <summary>
        /// Signed step added to the pulse phase on each tick. The tick handler flips its sign at
        /// either end, and the Pulse setter resets it to +0.05.
        /// </summary>
        private float _incrementAmount = 0.05f;

        #endregion

        /// <summary>
        /// Initializes a new instance of the MetroImageButton class.
        /// </summary>
        public MetroImageButton()
        {
            SuspendLayout();
            ResumeLayout();

            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);

            // Fills OldColor for every map once. Index 255 - x gets opaque grey x, so x = 0 puts
            // black at index 255 and x = 255 puts white at index 0. Only NewColor changes after
            // this.
            for (var x = 0; x < 256; x++)
            {
                var z = x;
                _colorMapNormal[255 - x] = new ColorMap();
                _colorMapNormal[255 - x].OldColor = Color.FromArgb(255, z, z, z);

                _colorMapHover[255 - x] = new ColorMap();
                _colorMapHover[255 - x].OldColor = Color.FromArgb(255, z, z, z);

                _colorMapDown[255 - x] = new ColorMap();
                _colorMapDown[255 - x].OldColor = Color.FromArgb(255, z, z, z);

                _colorMapPulse[255 - x] = new ColorMap();
                _colorMapPulse[255 - x].OldColor = Color.FromArgb(255, z, z, z);
            }

            // Here are our default colors.
            BackColor = Color.Transparent;
            // Click and hover colours are set before ForeColor, so the ForeColor setter's
            // SetColorMaps builds the pressed-state and hover maps with them.
            _clickBackColor = Color.FromArgb(255, 241, 143, 49);
            _clickForeColor = Color.White;
            _hoverBackColor = Color.White;
            _hoverForeColor = Color.FromArgb(255, 241, 143, 49);
            ForeColor = Color.Black;

            // The parent form can only be found once the control is placed, so the SizeChanged
            // hookup waits for a visibility change.
            VisibleChanged += MetroActionButton_VisibleChanged;

            // The BackColor and ForeColor assignments above run SetDefaultState before this timer
            // exists, which is why that method checks the timer for null.
            _pulseTimer = new Timer();
            _pulseTimer.Tick += _pulseTimer_Tick;

            // Set default interval.
            _pulseTimer.Interval = 25;

            // Pulsing starts only once Pulse is set, through SetDefaultState or a mouse leave.
            _pulseTimer.Enabled = false;
        }

        private readonly Timer _pulseTimer;

        private bool _pulse;
        private float _currentIncrement;

        /// <summary>
        /// Overridden. See <see cref="Windows.Forms.Control.OnMouseDown"/>.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            // A pulsing button stops its animation while the mouse works on it, and the pressed
            // map then replaces the pulse map.
            if (Pulse)
            {
                _pulseTimer.Stop();
            }

            base.OnMouseDown(mevent);

            SetDownState();
        }

        /// <summary>
        /// Overridden. See <see cref="Windows.Forms.Control.OnMouseEnter"/>.
        /// </summary>
        protected override void OnMouseEnter(EventArgs e)
        {
            if (Pulse)
            {
                _pulseTimer.Stop();
            }

            base.OnMouseEnter(e);

            SetHoverState();
        }

        /// <summary>
        /// Overridden. See <see cref="Windows.Forms.Control.OnMouseLeave"/>.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            // When pulsing, the timer resumes and its next tick replaces the hover map with the
            // pulse map. The base handler and the switch to the normal map run only when not
            // pulsing. The timer never runs in the designer.
            _pulseTimer.Enabled = Pulse && !DesignMode;

            if (!Pulse)
            {
                base.OnMouseLeave(e);

                SetDefaultState();
            }
        }

        /// <summary>
        /// Overridden. See <see cref="Windows.Forms.Control.OnMouseUp"/>.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            if (Pulse)
            {
                _pulseTimer.Stop();
            }

            base.OnMouseUp(mevent);

            // MouseUp comes before MouseClick, so the hover map set here is replaced by the normal
            // map when OnMouseClick clears Pulse.
            SetHoverState();
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);

            // Clicking ends any pulse. The Pulse setter resets the phase and runs SetDefaultState,
            // which stops the timer and shows the normal map even while the pointer is still over
            // the button.
            Pulse = false;
        }

        private void _pulseTimer_Tick(object sender, EventArgs e)
        {
            // The phase moves by 0.05 per 25 ms tick, so one sweep between the ends takes about
            // twenty ticks, roughly half a second. The sign flips once the phase reaches 1 or
            // falls to 0.
            _currentIncrement += _incrementAmount;

            if (_currentIncrement >= 1f || _currentIncrement <= 0f)
            {
                _incrementAmount *= -1;
            }

            // Each channel runs from ClickBackColor at phase 0 to BackColor at phase 1. For
            // example, ClickBackColor.R 241 and BackColor.R 255 at phase 0.5 give 241 + (int)(14 *
            // 0.5) = 248. The clamps keep each channel within 0..255 if the phase overshoots.
            var a = ClickBackColor.A + (int)((BackColor.A - ClickBackColor.A) * _currentIncrement);

            if (a > 255)
            {
                a = 255;
            }

            if (a < 0)
            {
                a = 0;
            }

            var r = ClickBackColor.R + (int)((BackColor.R - ClickBackColor.R) * _currentIncrement);

            if (r > 255)
            {
                r = 255;
            }

            if (r < 0)
            {
                r = 0;
            }

            var g = ClickBackColor.G + (int)((BackColor.G - ClickBackColor.G) * _currentIncrement);

            if (g > 255)
            {
                g = 255;
            }

            if (g < 0)
            {
                g = 0;
            }

            var b = ClickBackColor.B + (int)((BackColor.B - ClickBackColor.B) * _currentIncrement);

            if (b > 255)
            {
                b = 255;
            }

            if (b < 0)
            {
                b = 0;
            }

            var color = Color.FromArgb(a, r, g, b);

            // Builds the pulse map the same way as the normal one, from ForeColor to the blended
            // colour, so entry 0 (white) carries the changing background.
            for (var x = 0; x < 256; x++)
            {
                var rForeAlpha = ColorStep(ForeColor.A, color.A, 256, x);
                var rForeRed = ColorStep(ForeColor.R, color.R, 256, x);
                var rForeGreen = ColorStep(ForeColor.G, color.G, 256, x);
                var rForeBlue = ColorStep(ForeColor.B, color.B, 256, x);

                _colorMapPulse[x].NewColor = Color.FromArgb(rForeAlpha, rForeRed, rForeGreen, rForeBlue);
            }

            _colorMapCurrent = _colorMapPulse;

            ImageAttributes.SetRemapTable(_colorMapCurrent);

            // Refresh paints at once, so each tick's colours are shown before the next tick.
            Refresh();
        }

        /// <summary>
        /// Setting either value restarts the phase at 0 going up and applies the normal map.
        /// SetDefaultState then starts or stops the timer, and it repaints only when not pulsing.
        /// </summary>
        public bool Pulse
        {
            get { return _pulse; }
            set
            {
                _pulse = value;
                _incrementAmount = 0.05f;
                _currentIncrement = 0.0f;

                SetDefaultState();
            }
        }

        private Color _clickBackColor;
        private Color _clickForeColor;
        private Color _hoverBackColor;
        private Color _hoverForeColor;
        private Color _disabledBackColor;
        private Color _disabledForeColor;

        /// <summary>
        /// Pressed-state background, and also the colour the pulse starts from. Changing it
        /// rebuilds the maps without switching the current state.
        /// </summary>
        public Color ClickBackColor
        {
            get { return _clickBackColor; }
            set
            {
                _clickBackColor = value;

                SetColorMaps();
            }
        }

        public Color ClickForeColor
        {
            get { return _clickForeColor; }
            set
            {
                _clickForeColor = value;

                SetColorMaps();
            }
        }

        public override Color ForeColor
        {
            get { return base.ForeColor; }
            set
            {
                base.ForeColor = value;

                SetColorMaps();
                SetDefaultState();
            }
        }

        public Color HoverBackColor
        {
            get { return _hoverBackColor; }
            set
            {
                _hoverBackColor = value;

                SetColorMaps();
            }
        }

        public Color HoverForeColor
        {
            get { return _hoverForeColor; }
            set
            {
                _hoverForeColor = value;

                SetColorMaps();
            }
        }

        /// <summary>
        /// Maximize, Close and Minimize load their resource images, while Custom keeps whatever
        /// image is already set. Maximize picks the restore or maximize image from the last
        /// recorded window state.
        /// </summary>
        public MetroImageButtonStyle Style
        {
            get => _style;

            set
            {
                _style = value;

                switch (_style)
                {
                    case MetroImageButtonStyle.Maximize:
                        {
                            SetMaximizeImage();
                            break;
                        }
                    case MetroImageButtonStyle.Close:
                        {
                            SetCloseImage();
                            break;
                        }
                    case MetroImageButtonStyle.Minimize:
                        {
                            SetMinimizeImage();
                            break;
                        }
                }
            }
        }

        public Color DisabledBackColor
        {
            get => _disabledBackColor;

            set => _disabledBackColor = value;
        }

        public Color DisabledForeColor
        {
            get => _disabledForeColor;

            set => _disabledForeColor = value;
        }

        #region "Extra"

        /// <summary>
        /// Runs on every visibility change but hooks the form's SizeChanged at most once. If no
        /// form is found yet, a later change tries again.
        /// </summary>
        private void MetroActionButton_VisibleChanged(object sender, EventArgs e)
        {
            if (_handlerAdded != true)
            {
                _parent = FindForm();

                if (_parent != null)
                {
                    _lastWindowState = _parent.WindowState;

                    _parent.SizeChanged += _parent_SizeChanged;

                    _handlerAdded = true;
                }
            }
        }

        /// <summary>
        /// Resizes that keep the window state only repaint. A state change is recorded, which lets
        /// a maximize-style button swap between its restore and maximize images.
        /// </summary>
        private void _parent_SizeChanged(object sender, EventArgs e)
        {
            if (_parent.WindowState != _lastWindowState)
            {
                _lastWindowState = _parent.WindowState;

                SetMaximizeImage();
            }

            Refresh();
        }

        /// <summary>
        /// Does nothing for other styles, so the size handler can call it for any button.
        /// </summary>
        private void SetMaximizeImage()
        {
            if (_style == MetroImageButtonStyle.Maximize)
            {
                if (_lastWindowState == FormWindowState.Maximized)
                {
                    ImageInternal = Resources.Restore;
                }
                else
                {
                    ImageInternal = Resources.Maximise;
                }
            }
        }

        private void SetMinimizeImage()
        {
            ImageInternal = Resources.Minimise;
        }

        private void SetCloseImage()
        {
            ImageInternal = Resources.Close;
        }

        /// <summary>
        /// A paint exception is swallowed, and another repaint is requested instead.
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

        /// <summary>
        /// Entry 0 of the current map is the state's background colour. If that colour is not fully
        /// opaque, the parent's background and content are painted into this control: translating
        /// by -Left, -Top lines the parent's coordinates up with ours, the clip rectangle is moved
        /// into parent coordinates, and the graphics container restores the transform afterwards.
        /// With an opaque colour, or with no parent, the surface is simply cleared to that colour.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (Parent != null && _colorMapCurrent[0].NewColor.A < byte.MaxValue)
            {
                var graphicsState = e.Graphics.BeginContainer();

                e.Graphics.TranslateTransform(-Left, -Top);

                var clipRectangle = e.ClipRectangle;

                clipRectangle.Offset(Left, Top);

                var pevent = new PaintEventArgs(e.Graphics, clipRectangle);

                InvokePaintBackground(Parent, pevent);

                InvokePaint(Parent, pevent);

                e.Graphics.EndContainer(graphicsState);
            }
            else
            {
                e.Graphics.Clear(_colorMapCurrent[0].NewColor);
            }
        }

        /// <summary>
        /// A partly transparent background (alpha 1 to 254) is laid over the parent copy as a tint.
        /// Opaque backgrounds were already cleared, and fully transparent ones add nothing.
        /// </summary>
        protected virtual void OnPaintForeground(PaintEventArgs e)
        {
            if (Parent != null)
            {
                if (_colorMapCurrent[0].NewColor.A > 0)
                {
                    if (_colorMapCurrent[0].NewColor.A < byte.MaxValue)
                    {
                        e.Graphics.FillRectangle(new SolidBrush(_colorMapCurrent[0].NewColor), 0, 0, Width, Height);
                    }
                }
            }

            if (_image != null)
            {
                // The remap table recolours pixels that match one of the 256 opaque greys, so a
                // greyscale image takes on the current state's colours.
                e.Graphics.DrawImage(_image, _imageRectangle, 0, 0, _imageRectangle.Width, _imageRectangle.Height, GraphicsUnit.Pixel, _imageAttributes);
            }
        }

        /// <summary>
        /// Returns the value at the given step of a linear ramp that starts at backColorValue and
        /// moves toward foreColorValue by abs(fore - back) / steps per step. For example, fore 0,
        /// back 255 and step 128 give 255 - 255 / 256 * 128 = 127.5, truncated to 127. Step 255
        /// gives 0.996, truncated to 0, and step 0 returns back unchanged.
        /// </summary>
        private int ColorStep(int foreColorValue, int backColorValue, int steps, int step)
        {
            var value = (int)((foreColorValue > backColorValue
                                   ? (float)(foreColorValue - backColorValue)
                                   : (float)(backColorValue - foreColorValue)) / (float)steps *
                                   (step * (foreColorValue > backColorValue ? 1 : -1)) +
                                   backColorValue);

            return value.Clamp(0, 255);
        }

        /// <summary>
        /// Index x of each map becomes ColorStep of that state's fore and back colours at step x.
        /// Because index x holds grey 255 - x, white source pixels get the back colour and black
        /// ones nearly the fore colour.
        /// </summary>
        private void SetColorMaps()
        {
            for (var x = 0; x < 256; x++)
            {
                // ForeColor and BackColor (default colors)
                var rForeAlpha = ColorStep(ForeColor.A, BackColor.A, 256, x);
                var rForeRed = ColorStep(ForeColor.R, BackColor.R, 256, x);
                var rForeGreen = ColorStep(ForeColor.G, BackColor.G, 256, x);
                var rForeBlue = ColorStep(ForeColor.B, BackColor.B, 256, x);

                _colorMapNormal[x].NewColor = Color.FromArgb(rForeAlpha, rForeRed, rForeGreen, rForeBlue);
            }

            for (var x = 0; x < 256; x++)
            {
                // HoverForeColor and HoverBackColor
                var rForeAlpha = ColorStep(_hoverForeColor.A, _hoverBackColor.A, 256, x);
                var rForeRed = ColorStep(_hoverForeColor.R, _hoverBackColor.R, 256, x);
                var rForeGreen = ColorStep(_hoverForeColor.G, _hoverBackColor.G, 256, x);
                var rForeBlue = ColorStep(_hoverForeColor.B, _hoverBackColor.B, 256, x);

                _colorMapHover[x].NewColor = Color.FromArgb(rForeAlpha, rForeRed, rForeGreen, rForeBlue);
            }

            for (var x = 0; x < 256; x++)
            {
                // ClickForeColor and ClickBackColor
                var rForeAlpha = ColorStep(_clickForeColor.A, _clickBackColor.A, 256, x);
                var rForeRed = ColorStep(_clickForeColor.R, _clickBackColor.R, 256, x);
                var rForeGreen = ColorStep(_clickForeColor.G, _clickBackColor.G, 256, x);
                var rForeBlue = ColorStep(_clickForeColor.B, _clickBackColor.B, 256, x);

                _colorMapDown[x].NewColor = Color.FromArgb(rForeAlpha, rForeRed, rForeGreen, rForeBlue);
            }
        }

        /// <summary>
        /// Timer state is tied to Pulse here, so any BackColor, ForeColor or Pulse change starts or
        /// stops pulsing. While pulsing, the timer tick does the repainting.
        /// </summary>
        protected virtual void SetDefaultState()
        {
            _colorMapCurrent = _colorMapNormal;

            _imageAttributes.SetRemapTable(_colorMapCurrent);

            if (_pulseTimer != null)
            {
                _pulseTimer.Enabled = Pulse && !DesignMode;
            }

            if (!Pulse)
            {
                Refresh();
            }
        }

        protected virtual void SetDownState()
        {
            _colorMapCurrent = _colorMapDown;

            _imageAttributes.SetRemapTable(_colorMapCurrent);

            Refresh();
        }

        protected virtual void SetHoverState()
        {
            _colorMapCurrent = _colorMapHover;

            _imageAttributes.SetRemapTable(_colorMapCurrent);

            Refresh();
        }

        #endregion
    }
}
