/*
 * Draws a dashed bracket from a fixed start point down or up to the pointer's current height, plus
 * an optional tip label, as an adorner over another element. The constructor builds the shapes and
 * fixes their horizontal place. Update is then called with each new position to stretch the
 * bracket and move the label. IsGood recolors the line.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace FenveZa.OfflineCyclicData.Adorners
{
    public class NewLinkAdorner : AdornerContentPresenter
    {
        private readonly Point _startPoint;
        private readonly Polyline _polyline;
        private readonly TextBlock _text;

        private bool _isGood;

        public NewLinkAdorner(UIElement adornedElement, Point pt) : base(adornedElement)
        {
            this._startPoint = pt;
            this._polyline = new Polyline();
            this._polyline.Stroke = Brushes.Gray;
            this._polyline.StrokeThickness = 3;
            this._polyline.StrokeDashArray = new DoubleCollection(new double[] { 2 });
            // Fill stretches the bracket drawn by the four points, so its drawn height follows the
            // Height that Update sets.
            this._polyline.Stretch = Stretch.Fill;
            this._polyline.Points.Add(new Point(0, 0));
            this._polyline.Points.Add(new Point(10, 0));
            this._polyline.Points.Add(new Point(10, 10));
            this._polyline.Points.Add(new Point(0, 10));

            this._text = new TextBlock()
            {
                Text = string.Empty,
                Background = SystemColors.InfoBrush,
                Foreground = SystemColors.InfoTextBrush,
                Padding = new Thickness(3)
            };
            Canvas co = new Canvas();
            co.Children.Add(this._polyline);
            co.Children.Add(this._text);

            this.Content = co;
            // Only vertical placement changes after this, because Update ignores the X of each
            // position; the label stays 15 units right of the start column.
            Canvas.SetLeft(this._polyline, _startPoint.X);
            Canvas.SetLeft(this._text, _startPoint.X + 15);

            this.Update(pt);
            // Not hit-testable, so pointer events go to the elements beneath the adorner instead.
            this.IsHitTestVisible = false;
        }

        public bool IsGood
        {
            get { return this._isGood; }
            set
            {
                this._isGood = value;
                // Until IsGood is first set, the stroke keeps the gray given in the constructor.
                this._polyline.Stroke = (this._isGood) ? Brushes.Green : Brushes.Red;
            }
        }

        public void Update(Point position, string tipText = "")
        {
            // Example: start Y 40 and position Y 10 give top 10 and height 30; start Y 10 and
            // position Y 40 give the same span.
            double topHeight = (position.Y <= this._startPoint.Y) ? position.Y : this._startPoint.Y;
            Canvas.SetTop(this._polyline, topHeight);
            this._polyline.Height = Math.Abs(position.Y - this._startPoint.Y);
            Canvas.SetTop(this._text, position.Y);
            this._text.Text = tipText;
            this._text.Visibility = (string.IsNullOrEmpty(tipText)) ? Visibility.Collapsed : Visibility.Visible;
        }

    }
}
