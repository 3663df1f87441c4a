/*
 * Custom-drawn list of one drive and its linkable devices, each row 20 units high: row 0 is the
 * drive and row i is its i-th linkable device. Rows is rebuilt from the DataContext on each use,
 * so measuring, rendering, hit testing and ConnectionPoints all agree on the same row order. Mouse
 * handling turns a press into a selection or double-click event, and a drag with the button held
 * into a single new-link event.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using FenveZa.OfflineCyclicData.Controls.Links.ViewModel;

namespace FenveZa.OfflineCyclicData.Controls.Links
{
    /// <summary>
    /// A drive in the link canvas's device list (its DataContext a <see cref="LogicalDrive"/>): one
    /// row for the drive, then one for its fitted Ethernet and each option's link device. Clicking a
    /// row selects it, double-clicking opens it, dragging from it starts a new link: routed events
    /// that the canvas handles.
    /// </summary>
    public class DeviceControl : Control
    {
        private const double RowHeight = 20;

        public static readonly RoutedEvent SelectionChangedEvent = EventManager.RegisterRoutedEvent(
            "SelectionChanged", RoutingStrategy.Bubble, typeof(DeviceControlEventHandler), typeof(DeviceControl));

        public static readonly RoutedEvent StartNewLinkOperationEvent = EventManager.RegisterRoutedEvent(
            "StartNewLinkOperation", RoutingStrategy.Bubble, typeof(DeviceControlEventHandler), typeof(DeviceControl));

        public static readonly RoutedEvent DeviceDoubleClickedEvent = EventManager.RegisterRoutedEvent(
            "DeviceDoubleClicked", RoutingStrategy.Bubble, typeof(DeviceControlEventHandler), typeof(DeviceControl));

        /// <summary>
        /// The device under the last left press, held until the button is released or until a drag
        /// has started a link.
        /// </summary>
        private LinkableDeviceBase _pressed;

        private LogicalDrive Drive
        {
            get { return DataContext as LogicalDrive; }
        }

        /// <summary>The linkable devices of the drive, one a row below the drive's own row.</summary>
        private List<LinkableDeviceBase> Rows
        {
            get
            {
                var rows = new List<LinkableDeviceBase>();
                if (Drive != null)
                {
                    if (Drive.FittedEthernet != null)
                        rows.Add(Drive.FittedEthernet);
                    rows.AddRange(Drive.Options);
                }
                return rows;
            }
        }

        /// <summary>The vertical middle of each linkable device's row, from the control's top.</summary>
        public Dictionary<LinkableDeviceBase, double> ConnectionPoints
        {
            get
            {
                List<LinkableDeviceBase> rows = Rows;
                // Example: the first linkable device sits in row 1, so its point is 20 × 1.5 = 30,
                // the middle of that row.
                return rows.ToDictionary(d => d, d => RowHeight * (rows.IndexOf(d) + 1.5));
            }
        }

        protected override Size MeasureOverride(Size constraint)
        {
            // Width is fixed at 160; the height covers the drive's row plus one row per linkable
            // device, e.g. 80 for three linkable devices.
            return new Size(160, RowHeight * (Rows.Count + 1));
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (Drive == null)
                return;
            var typeface = new Typeface(FontFamily, FontStyle, FontWeight, FontStretch);
            var names = new[] { Drive.Drive.DisplayName }.Concat(Rows.Select(d => "  " + d.LinkableDevice.DisplayName)).ToList();
            for (int i = 0; i < names.Count; i++)
            {
                // Only linkable rows show a selection; the drive's row is always drawn in black.
                bool selected = i > 0 && Rows[i - 1].IsSelected;
                var text = new FormattedText(names[i], CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, 12,
                    selected ? Brushes.Blue : Brushes.Black);
                drawingContext.DrawText(text, new Point(2, RowHeight * i + 2));
            }
        }

        private LinkableDeviceBase DeviceAt(Point position)
        {
            // Example: y = 45 gives row 2, the second linkable device. Rows past the last one hit
            // nothing, and row 0 returns the drive itself.
            int row = (int)(position.Y / RowHeight);
            List<LinkableDeviceBase> rows = Rows;
            return row == 0 ? Drive : (row <= rows.Count ? rows[row - 1] : null);
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            _pressed = DeviceAt(e.GetPosition(this));
            if (_pressed == null)
                return;
            // A click with ClickCount above 1 raises only the double-click event, not another
            // selection.
            RaiseEvent(new DeviceControlEventArgs(e.ClickCount > 1 ? DeviceDoubleClickedEvent : SelectionChangedEvent, _pressed));
            // Redrawn so that selection changes made by the event's handlers show.
            InvalidateVisual();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_pressed != null && e.LeftButton == MouseButtonState.Pressed)
            {
                // _pressed is cleared right after, so one press starts at most one link however
                // far the mouse moves.
                RaiseEvent(new DeviceControlEventArgs(StartNewLinkOperationEvent, _pressed));
                _pressed = null;
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            _pressed = null;
        }
    }
}
