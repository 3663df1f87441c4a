/*
 * Draws a status LED image whose look follows four dependency properties: on/off state, active
 * flag, solid or blinking mode, and green or red colour. Changes to the state, active flag or mode
 * go through ChangeState, which either starts a half-second blink timer or stops it and draws a
 * steady image. A colour change redraws the steady image directly. Each drawn frame is a resource
 * bitmap that is converted in memory to a frozen WPF BitmapImage and assigned to LedControl.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using FenveZa.ElreVia.DriveStatus.Properties;
using FenveZa.ElreVia.DriveStatus.Status;

namespace FenveZa.ElreVia.DriveStatus.UI.Widgets {
    /// <summary>
    /// Interaction logic for Led.xaml
    /// </summary>
    public partial class Led : UserControl {
        #region DependencyProperties

        /// <summary>
        /// Provides Dependency Property type properties
        /// </summary>

        public static DependencyProperty LEDStateDependencyProperty = DependencyProperty.Register(
            "LedState",
            typeof(bool),
            typeof(Led),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsMeasure, OnLedStateChanged));

        public bool LedState {
            get { return (bool) GetValue(LEDStateDependencyProperty); }
            set { SetValue(LEDStateDependencyProperty, value); }
        }

        /// <summary>
        /// Every change to LedState is rechecked in ChangeState, because it can switch between
        /// blinking and a steady image.
        /// </summary>
        private static void OnLedStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (d is Led dependentObject) dependentObject.ChangeState();
        }

        /// <summary>
        /// Provides Dependency Property type properties
        /// </summary>
        public static DependencyProperty LEDIsActiveDependencyProperty = DependencyProperty.Register(
            "IsActive",
            typeof(bool),
            typeof(Led),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsMeasure, OnLedIsActiveChanged));

        public bool IsActive {
            get { return (bool) GetValue(LEDIsActiveDependencyProperty); }
            set { SetValue(LEDIsActiveDependencyProperty, value); }
        }

        /// <summary>
        /// IsActive is a second condition for lighting: the LED shows ON or blinks only when both
        /// IsActive and LedState are true.
        /// </summary>
        private static void OnLedIsActiveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (d is Led dependentObject)
                dependentObject.ChangeState();
        }

        /// <summary>
        /// The default is Solid. Blink has an effect only while IsActive and LedState are both
        /// true.
        /// </summary>
        public static DependencyProperty LEDStatusIndicatorDependencyProperty = DependencyProperty.Register(
            "LedStatusIndicator",
            typeof(StatusIndicator),
            typeof(Led),
            new FrameworkPropertyMetadata(StatusIndicator.Solid, FrameworkPropertyMetadataOptions.AffectsMeasure, OnLedActionChanged));

        public StatusIndicator LedStatusIndicator {
            get { return (StatusIndicator) GetValue(LEDStatusIndicatorDependencyProperty); }
            set { SetValue(LEDStatusIndicatorDependencyProperty, value); }
        }

        private static void OnLedActionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (d is Led dependentObject) dependentObject.ChangeState();
        }

        public static DependencyProperty LEDStatusColorDependencyProperty = DependencyProperty.Register(
            "LedColor",
            typeof(StatusColor),
            typeof(Led),
            new FrameworkPropertyMetadata(StatusColor.Red, FrameworkPropertyMetadataOptions.AffectsMeasure, OnLedColorChanged));

        public StatusColor LedColor {
            get { return (StatusColor) GetValue(LEDStatusColorDependencyProperty); }
            set { SetValue(LEDStatusColorDependencyProperty, value); }
        }

        private static void OnLedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            // This redraws only the steady image. While blinking, the next timer tick overwrites
            // it with a frame in the new colour.
            if (d is Led dependentObject) dependentObject.ChangeColour(dependentObject.LedColor);
        }
        #endregion

        /// <summary>
        /// The timer runs only while ChangeState has chosen blinking, and each tick toggles the
        /// displayed frame.
        /// </summary>
        private readonly DispatcherTimer _timer;
        /// <summary>
        /// This phase is not reset when the timer stops, so a restarted blink continues from the
        /// last phase.
        /// </summary>
        private bool _blinkState;

        /// <summary>
        /// Default Consstructor for Led class
        /// </summary>
        public Led() {
            InitializeComponent();
            // A 500 ms interval gives one full on-off blink cycle per second.
            _timer = new DispatcherTimer { Interval = new TimeSpan(0, 0, 0, 0, 500) };
            _timer.Tick += OnBlinkTimerTick;
            // This must run after InitializeComponent, because it writes to LedControl. With the
            // defaults (Solid, inactive, off, Red) it draws Red_OFF.
            ChangeState();
        }

        /// <summary>
        /// Event handler for the timer responsible for the blink animation effect.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnBlinkTimerTick(object sender, EventArgs e) {
            // Each tick flips the phase: true picks the ON image and false picks the OFF image of
            // the current colour.
            _blinkState = !_blinkState;
            System.Drawing.Bitmap img;
            if (_blinkState) {
                if (LedColor == StatusColor.Green)
                    img = Properties.Resources.Green_ON;
                else
                    img = Properties.Resources.Red_ON;
            }
            else {
                if (LedColor == StatusColor.Green)
                    img = Properties.Resources.Green_OFF;
                else
                    img = Properties.Resources.Red_OFF;
            }

            // The System.Drawing bitmap is saved as BMP into memory so that WPF can decode it into
            // a BitmapImage.
            using (MemoryStream ms = new MemoryStream()) {
                img.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                ms.Position = 0; //equivalent to ms.Seek(0, SeekOrigin.Begin);
                BitmapImage bi = new BitmapImage();
                bi.BeginInit();
                // OnLoad makes EndInit read the whole stream, so disposing the MemoryStream
                // afterwards does not affect the image.
                bi.CacheOption = BitmapCacheOption.OnLoad;
                bi.StreamSource = ms;
                bi.EndInit();
                // Freezing the image makes it read-only.
                bi.Freeze();
                LedControl.Source = bi;
            }
        }

        /// <summary>
        /// Change the LED colour 
        /// </summary>
        /// <param name="color"></param>
        private void ChangeColour(StatusColor color) {
            System.Drawing.Bitmap img;
            // The image is lit only when both LedState and IsActive are true. For example,
            // LedState true with IsActive false shows the OFF image.
            if (color == StatusColor.Green)
                img = (LedState && IsActive) ? Properties.Resources.Green_ON : Properties.Resources.Green_OFF;
            else
                img = (LedState && IsActive) ? Properties.Resources.Red_ON : Properties.Resources.Red_OFF;

            using (MemoryStream ms = new MemoryStream()) {
                img.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                ms.Position = 0;
                BitmapImage bi = new BitmapImage();
                bi.BeginInit();
                bi.CacheOption = BitmapCacheOption.OnLoad;
                bi.StreamSource = ms;
                bi.EndInit();
                bi.Freeze();
                LedControl.Source = bi;
            }
        }

        /// <summary>
        /// Manages the behaviour of the LED based on the LedStatusIndicator - Blink or Solid
        /// </summary>
        private void ChangeState() {
            // Starting the timer does not redraw, so the previous image stays until the first tick
            // 500 ms later.
            if (LedStatusIndicator == StatusIndicator.Blink && IsActive && LedState) _timer.Start();
            else {
                _timer.Stop();
                // Any non-blinking case shows a steady image that reflects the current state and
                // colour.
                ChangeColour(LedColor);
            }
        }
    }
}
