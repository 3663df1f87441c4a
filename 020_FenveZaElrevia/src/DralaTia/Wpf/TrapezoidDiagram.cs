using FenveZa.ElreVia.DralaTia.Wpf;
using FenveZa.MachineControlStudio.Native;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Shapes;

namespace FenveZa.ElreVia.DralaTia.Wpf
{
    /// <summary>
    /// Generates a control containing a visual representation and data on the given positioning parameters
    /// </summary>
    /// <remarks>
    /// Uses scaling to fit the trapezoid pattern into the control, caption strings have been set for acceleration, deceleration and maximum velocity
    /// </remarks>
    public partial class TrapezoidDiagram : UserControl
    {
        /// <summary>
        /// Decimal backing fields for the positioning inputs; the ramp times and captions are
        /// always derived from these.
        /// </summary>
        private decimal _maxVelocity, _maxAcceleration, _maxDeceleration;
        /// <summary>
        /// Icon for the closed info panel; stays null if the bitmap conversion failed.
        /// </summary>
        private ImageSource InfoImage;
        /// <summary>
        /// Icon shown while the info panel is open; null means the button keeps its current image.
        /// </summary>
        private ImageSource CloseImage;
        private string _applicationUnits;
        /// <summary>
        /// Last value from CheckTimeScaling; 0 means the ramps are drawn at their raw length.
        /// </summary>
        private double _currentScaling;

        /// <summary>
        /// Constructor loading image sources, generating XAML elements and setting base values
        /// </summary>
        public TrapezoidDiagram()
        {
            // The images are loaded before InitializeComponent, and every later setter writes to
            // named XAML elements, so the call must come before SetBaseValues.
            CacheImageSources();
            InitializeComponent();
            // Each setter in SetBaseValues redraws the diagram, so the defaults are drawn once
            // this call ends.
            SetBaseValues();
        }

        /// <summary>
        /// Ramp times are only computed when the inputs are above this; otherwise they show as
        /// zero.
        /// </summary>
        private readonly static decimal NilDec = 0.0M;

        /// <summary>
        /// Height of the ramp lines and polygons, in device-independent units.
        /// </summary>
        private const int OriginLineLength = 100;

        /// <summary>
        /// Constructor setting positioning parameters (and colours where required)
        /// </summary>
        /// <param name="maxVelocity">The target maximum velocity</param>
        /// <param name="maxAcceleration">The target maximum acceleration</param>
        /// <param name="maxDeceleration">The target maximum deceleration</param>
        /// <param name="appUnits">Application units, e.g. rev/sec</param>
        /// <param name="accCaption">Acceleration caption text</param>
        /// <param name="decCaption">Deceleration caption text</param>
        /// <param name="accColour">Acceleration ramp shade to use</param>
        /// <param name="decColour">Deceleration ramp shade to use</param>
        /// <param name="backColour">Overall control background colour</param>
        public TrapezoidDiagram(decimal maxVelocity, decimal maxAcceleration, decimal maxDeceleration, string appUnits = "",
            string accCaption = "", string decCaption = "", SolidColorBrush accColour = null, SolidColorBrush decColour = null,
            SolidColorBrush backColour = null)
        {
            CacheImageSources();
            InitializeComponent();
            // These three assignments come before MaxVelocity, because that setter redraws and the
            // polygons' fills should already be in place.
            AccelerationShade = accColour ?? Brushes.Aquamarine;
            DecelerationShade = decColour ?? Brushes.Salmon;
            // A null background becomes Transparent in the BackgroundColour setter.
            BackgroundColour = backColour;
            // The units come before MaxVelocity too, because its setter builds the velocity
            // caption with them.
            ApplicationUnits = appUnits;
            // Each of these setters recomputes its ramp time and redraws, so the diagram is
            // redrawn several times during construction.
            MaxVelocity = maxVelocity;
            MaxAcceleration = maxAcceleration;
            MaxDeceleration = maxDeceleration;
            // Blank caption text falls back to the computed "Ramp Time" wording.
            AccelerationCaptionText = accCaption;
            DecelerationCaptionText = decCaption;
        }

        /// <summary>
        /// Handles the switching of diagram information on button click
        /// </summary>
        /// <param name="sender">Info Button</param>
        /// <param name="e">Routed Event Args</param>
        private void OnClick(object sender, RoutedEventArgs e)
        {
            // Toggles the info panel; the button image switches between the info and close icons.
            if (!InfoBubbleContainer.IsVisible)
                ShowDiagramInfo();
            else
                CollapseDiagramInfo();
        }

        /// <summary>
        /// Recalculates the diagram scaling and draws new pattern straight away
        /// </summary>
        public void DrawTrapezoid()
        {
            // Reset also refreshes the captions, which collapses an open info panel on every
            // redraw.
            Reset();
            // One scale is worked out from the longer ramp and then applied to both ramps, so
            // their ratio is kept.
            _currentScaling = CheckTimeScaling();
            AdjustAndStyle(true, _currentScaling);
            AdjustAndStyle(false, _currentScaling);
        }

        /// <summary>
        /// Triggers the recalculation of all the text captions in the control and forces the info panel to collapse if it's currently visible
        /// </summary>
        public void RefreshCaptions()
        {
            DefaultAccCaption();
            DefaultDecCaption();
            DefaultVelocityCaption();
            if (InfoBubbleContainer.IsVisible)
                CollapseDiagramInfo();
        }

        /// <summary>
        /// Sets control's properties to show info panel and caption
        /// </summary>
        public void ShowDiagramInfo()
        {
            InfoBubbleContainer.Visibility = Visibility.Visible;
            InfoFixedText.Visibility = Visibility.Visible;
            // A failed icon conversion leaves a null source, and in that case the image already
            // shown is kept.
            InfoImg.Source = CloseImage != null ? CloseImage : InfoImg.Source;
        }

        /// <summary>
        /// Sets control's properties to hide info panel and caption
        /// </summary>
        public void CollapseDiagramInfo()
        {
            InfoBubbleContainer.Visibility = Visibility.Collapsed;
            InfoFixedText.Visibility = Visibility.Collapsed;
            InfoImg.Source = InfoImage != null ? InfoImage : InfoImg.Source;
        }

        #region Properties

        /// <summary>
        /// The left margin of the acceleration line is the space available to the left of that
        /// ramp.
        /// </summary>
        double AccLineMargin => AccelerationPathLine.Margin.Left;

        /// <summary>
        /// The space to the right of the deceleration line, measured from BaseLine's width.
        /// </summary>
        double DecLineMargin => BaseLine.Width - DecelerationPathLine.Margin.Left;

        /// <summary>
        /// MaximumControlVelocity
        /// </summary>
        /// <remarks>
        /// Setting this property will force redraw of trapezoid diagram, and recalculate caption text
        /// </remarks>
        public decimal MaxVelocity
        {
            get { return _maxVelocity; }
            set
            {
                _maxVelocity = value;
                // Both ramp times depend on the velocity, so both are recomputed and the diagram
                // is redrawn twice.
                SetAccRampTime();
                SetDecRampTime();
                DefaultVelocityCaption();
            }
        }

        // This will be different as it redraws along with changes of the target ramps below and there is no need to recalc and adjust any caption
        /// <summary>
        /// Acceleration is a value in application units per second
        /// </summary>
        /// <remarks>Setting this property will force redraw of trapezoid diagram</remarks>
        public decimal MaxAcceleration
        {
            get { return _maxAcceleration; }
            set
            {
                _maxAcceleration = value;
                SetAccRampTime();
            }
        }

        /// <summary>
        /// Deceleration is a value in application units per second
        /// </summary>
        /// <remarks>Setting this property will force redraw of trapezoid diagram</remarks>
        public decimal MaxDeceleration
        {
            get { return _maxDeceleration; }
            set
            {
                _maxDeceleration = value;
                SetDecRampTime();
            }
        }

        /// <summary>
        /// Calculates the acceleration time based on the Max Velocity and Max Acceleration
        /// </summary>
        public decimal AccRampTime { get; private set; }

        /// <summary>
        /// Calculates the deceleration time based on the Max Velocity and Max Deceleration
        /// </summary>
        public decimal DecRampTime { get; private set; }

        /// <summary>
        /// Application units for maximum velocity caption text
        /// </summary>
        public string ApplicationUnits
        {
            get { return _applicationUnits; }
            set
            {
                // Blank or null units fall back to the generic "User Units/s".
                if (!string.IsNullOrWhiteSpace(value))
                    _applicationUnits = value;
                else
                    _applicationUnits = "User Units/s";
            }
        }

        /// <summary>
        /// Acceleration diagram caption
        /// </summary>
        public string AccelerationCaptionText
        {
            get { return AccelerationTimeLab.Text; }
            set
            {
                // Setting a blank caption restores the default wording instead of clearing the
                // label.
                if (!string.IsNullOrWhiteSpace(value))
                    AccelerationTimeLab.Text = value;
                else
                    DefaultAccCaption();
            }
        }

        /// <summary>
        /// Deceleration diagram caption
        /// </summary>
        public string DecelerationCaptionText
        {
            get { return DecelerationTimeLab.Text; }
            set
            {
                if (!string.IsNullOrWhiteSpace(value))
                    DecelerationTimeLab.Text = value;
                else
                    DefaultDecCaption();
            }
        }

        /// <summary>
        /// Acceleration ramp shade colour
        /// </summary>
        public Brush AccelerationShade
        {
            get { return LeftPolygon.Fill; }
            set { LeftPolygon.Fill = value; }
        }

        /// <summary>
        /// Deceleration ramp shade colour
        /// </summary>
        public Brush DecelerationShade
        {
            get { return RightPolygon.Fill; }
            set { RightPolygon.Fill = value; }
        }

        /// <summary>
        /// Number of decimal places to customise Max Velocity Text and time labels by
        /// </summary>
        public int DecimalPlaces { private get; set; }

        /// <summary>
        /// Control background colour
        /// </summary>
        public Brush BackgroundColour
        {
            get { return this.Background; }
            // Null is replaced with Transparent so the control always keeps a brush.
            set { this.Background = value ?? Brushes.Transparent; }
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Converts from a Bitmap into BitmapSource to then be used as WPF Image (also a custom GDI32 interop library is used)
        /// </summary>
        /// <param name="bmp">Bitmap containing an embedded resource</param>
        /// <returns>BitmapSource used by the WPF Image control on the diagram info panel</returns>
        private System.Windows.Media.Imaging.BitmapSource GetBmpImageSrcFromBmp(System.Drawing.Bitmap bmp)
        {
            // GetHbitmap creates a GDI bitmap that the caller owns, so it is released in the
            // finally block whether or not the conversion succeeds.
            IntPtr hBmp = bmp.GetHbitmap();
            try
            {
                return System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBmp, IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            }
            catch
            {
                // Any conversion failure yields null, which the show and collapse methods handle
                // by keeping the current image.
                return null;
            }
            finally
            {
                Gdi32.DeleteObject(hBmp);
            }
        }

        /// <summary>
        /// Calculates the acceleration ramp time from given duration and supplied velocity
        /// </summary>
        /// <param name="vi">Target initial velocity, default 0.0</param>
        private void SetAccRampTime(decimal vi = 0.0M)
        {
            // A zero or negative input gives a ramp time of 0, which also keeps the division away
            // from zero. Example: 16.6667 / 16.6667 gives 1 second.
            if (MaxVelocity > NilDec && MaxAcceleration > NilDec)
            {
                AccRampTime = (MaxVelocity - vi) / MaxAcceleration;
            }
            else
            {
                AccRampTime = NilDec;
            }

            // The diagram is redrawn first; the caption is rewritten afterwards so that it shows
            // the new ramp time.
            DrawTrapezoid();
            DefaultAccCaption();
        }

        /// <summary>
        /// Calculates the deceleration ramp time from given duration and supplied velocity
        /// </summary>
        /// <param name="vi">Target final velocity, default 0.0</param>
        private void SetDecRampTime(decimal vi = 0.0M)
        {
            if (MaxVelocity > NilDec && MaxDeceleration > NilDec)
            {
                DecRampTime = (MaxVelocity - vi) / MaxDeceleration;
            }
            else
            {
                DecRampTime = NilDec;
            }

            DrawTrapezoid();
            DefaultDecCaption();
        }

        /// <summary>
        /// Sets scaling for graph depending on ramp times and chosen velocity period
        /// </summary>
        /// <returns>
        /// -Scaling down: 
        ///   An new scale value meaning adjust by making the length the passed side percentage bigger
        /// 
        /// -Needs scaling up:
        ///   1. Returns 0.0 which is default and no scaling is required
        ///   2. The largest ramp time is just smaller than the current available X axis
        ///   3. Both components less than half of the current axis scale
        /// </returns>
        private double CheckTimeScaling()
        {
            // With both ramp times at zero, no scaling is applied (0 is returned).
            if (AccRampTime > NilDec || DecRampTime > NilDec)
            {
                double paMargin = AccLineMargin;
                double daMargin = DecLineMargin;

                double actualAccRampTime = (double)AccRampTime;
                double actualDecRampTime = (double)DecRampTime;

                // Scale down: the value returned is the fraction to remove, chosen so that the
                // longer ramp ends up exactly at its margin. Example: ramp 300, margin 100 gives
                // 200/300 ≈ 0.667, and 300 − 300 × 0.667 = 100.
                if (actualAccRampTime > paMargin || actualDecRampTime > daMargin)
                {
                    return AccRampTime > DecRampTime ? (actualAccRampTime - paMargin) / actualAccRampTime : (actualDecRampTime - daMargin) / actualDecRampTime;
                }
                else if (actualAccRampTime < paMargin / 2f && actualDecRampTime < daMargin / 2f)
                {
                    return AccRampTime > DecRampTime ? (paMargin / 2f) / actualAccRampTime : (daMargin / 2f) / actualDecRampTime;
                }
            }
            // 0 tells AdjustAndStyle to use the raw ramp times.
            return 0.0f;
        }

        /// <summary>
        /// Routine used to adjust and redraw the Polygon and Line objects according to current scaling
        /// </summary>
        /// <param name="accelerationLine">True if refers to the acceleration ramp representation</param>
        /// <param name="scale">Passed from CheckTimeScaling and to state whether scaling is required - if so with what value</param>
        private void AdjustAndStyle(bool accelerationLine, double scale)
        {
            // Getting the actual length of the line - we need it twice
            double sideDistance = accelerationLine ? (double)AccRampTime : (double)DecRampTime;

            // A scale below 1 is read as a fraction to remove, and 1 or more as a multiplier,
            // matching the two cases in CheckTimeScaling.
            if (scale > 0d)
            {
                sideDistance = scale < 1d ? sideDistance - (sideDistance * scale) : sideDistance * scale;
            }

            // The acceleration line runs to negative x because that ramp rises from the left
            // towards its start point.
            if (accelerationLine)
            {
                // Setting the end of the ramp line to desired point now its size is calculated and scaling is applied
                AccelerationPathLineGeo.EndPoint = new Point(-sideDistance, OriginLineLength);
            }
            else
            {
                // Setting the end of the ramp line to desired point now its size is calculated and scaling is applied
                DecelerationPathLineGeo.EndPoint = new Point(sideDistance, OriginLineLength);
            }

            // The triangle is built from a vertical edge at the margin (from 0 to
            // OriginLineLength) plus a point along the base.
            double lineMargin = accelerationLine ? AccLineMargin : DecLineMargin;

            PointCollection points = new PointCollection();
            points.Add(new Point(lineMargin, 0));
            points.Add(new Point(lineMargin, OriginLineLength));
            // For acceleration ramp we are counter scaling as positioning point has to be at the end of the diagonal line
            points.Add(new Point(lineMargin + (accelerationLine ? -(sideDistance * 2) : sideDistance), OriginLineLength));

            // The acceleration polygon is shifted left by its width so that its right edge lines
            // up with the acceleration line.
            SetPolygonPointsAndFill(accelerationLine ? LeftPolygon : RightPolygon, points, sideDistance, accelerationLine ? AccelerationPathLine.Margin.Left - sideDistance : DecelerationPathLine.Margin.Left);
        }

        /// <summary>
        /// Routine used to adjust and redraw the line points according to passed scaling
        /// </summary>
        /// <param name="poly">Polygon object representing either of Acceleration or Deceleration section to the line graph</param>
        /// <param name="points">New values for the points</param>
        /// <param name="width">Width that matches then scaling of the points</param>
        /// <param name="lMargin">Left margin of the ramp line, to position path progressives</param>
        private void SetPolygonPointsAndFill(Polygon poly, PointCollection points, double width, double lMargin)
        {
            poly.Points = points;
            poly.Width = width;
            poly.Height = OriginLineLength;
            Thickness margin = poly.Margin;
            // Only the left margin places the polygon; the other sides are forced to zero.
            margin.Left = lMargin; margin.Right = 0d; margin.Top = 0d; margin.Bottom = 0d;
            poly.Margin = margin;
        }

        /// <summary>
        /// Resets the diagram to base state: all items at 0, 100 as default positions - text captions recalculated
        /// </summary>
        private void Reset()
        {
            ResetLinePoints(AccelerationPathLineGeo);
            ResetLinePoints(DecelerationPathLineGeo);
            // Captions are recalculated on every reset, and an open info panel is collapsed.
            RefreshCaptions();
        }

        /// <summary>
        /// Resets a single LineGeometry to 0, 100
        /// </summary>
        /// <param name="line">Line Geometry used as parent of path graph</param>
        private void ResetLinePoints(LineGeometry line)
        {
            line.StartPoint = new Point(0d, 0d);
            // This is the vertical starting position; AdjustAndStyle later moves the end point to
            // the ramp's scaled length.
            line.EndPoint = new Point(0d, OriginLineLength);
        }

        /// <summary>
        /// Predefined wording to display with acceleration ramp time
        /// </summary>
        private void DefaultAccCaption()
        {
            // The ramp time is formatted with the current culture's "N" format, using
            // DecimalPlaces.
            AccelerationTimeLab.Text = "Acceleration Ramp Time:" + "\n" + AccRampTime.ToString("N" + DecimalPlaces) + " seconds";
        }

        /// <summary>
        /// Predefined wording to display with deceleration ramp time
        /// </summary>
        private void DefaultDecCaption()
        {
            DecelerationTimeLab.Text = "Deceleration Ramp Time:" + "\n" + DecRampTime.ToString("N" + DecimalPlaces) + " seconds";
        }

        /// <summary>
        /// Predefined wording to display with max velocity
        /// </summary>
        /// <remarks>
        /// Adjusts application units to be shown as 'Units' instead in case string lenth is bigger than available text block width
        /// </remarks>
        private void DefaultVelocityCaption()
        {
            MaxVelocityLab.Text = "Maximum Velocity:" + "\n" + MaxVelocity.ToString("N" + DecimalPlaces) + " " + ApplicationUnits;
            // When the caption is wider than the text block, the full text moves to the tooltip
            // and the units are shortened to "Units/s".
            if (MeasureWPFString(MaxVelocityLab) > MaxVelocityLab.Width)
            {
                MaxVelocityLab.ToolTip = MaxVelocityLab.Text;
                MaxVelocityLab.Text = MaxVelocityLab.Text.Replace(ApplicationUnits, "Units/s");
            }
        }

        /// <summary>
        /// Measures a given WPF text block with its exact current format
        /// </summary>
        /// <param name="block">Textbox to measure</param>
        /// <returns>A double representing the block's text's width</returns>
        private double MeasureWPFString(TextBlock block)
        {
            // The text is measured with the block's own font settings, so the width matches what
            // is rendered.
            FormattedText wpfString = new FormattedText(block.Text, CultureInfo.CurrentUICulture, System.Windows.FlowDirection.LeftToRight
                , new Typeface(block.FontFamily, block.FontStyle, block.FontWeight, block.FontStretch)
                , block.FontSize, Brushes.Black);
            return wpfString.Width;
        }
        
        /// <summary>
        /// Sets all XMAL items and control base values to initial colours and base set
        /// </summary>
        private void SetBaseValues()
        {
            LeftPolygon.Fill = Brushes.Aquamarine;
            RightPolygon.Fill = Brushes.Salmon;
            DecimalPlaces = 4;
            ApplicationUnits = "";
            // The same value is used for all three inputs, giving ramp times of 1 second each.
            decimal set = 16.6667M;
            MaxVelocity = set;
            MaxAcceleration = set;
            MaxDeceleration = set;
        }

        /// <summary>
        /// Image source cahcing for faster image access
        /// </summary>
        private void CacheImageSources()
        {
            InfoImage = GetBmpImageSrcFromBmp(Properties.Resources.Info_Icon);
            CloseImage = GetBmpImageSrcFromBmp(Properties.Resources.Close_Icon);
        }

        #endregion
    }
}
