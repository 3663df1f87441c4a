using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace FenveZa.OfflineCyclicData.Controls.Links
{
    /// <summary>
    /// The line drawn on the link canvas for one logical link: from its publisher's point (Start) to
    /// its subscriber's (End), or to each of several subscribers' (Ends), with an arrow head at each end.
    /// </summary>
    public class LinkLine : Shape
    {
        private const double ArrowSize = 4;

        public Point Start { get; set; }

        public Point End
        {
            get { return Ends.Count > 0 ? Ends[0] : Start; }
            set { Ends = new List<Point> { value }; }
        }

        public List<Point> Ends { get; set; } = new List<Point>();

        protected override Geometry DefiningGeometry
        {
            get
            {
                var geometry = new GeometryGroup();
                foreach (Point end in Ends)
                {
                    geometry.Children.Add(new LineGeometry(Start, end));
                    double direction = end.Y >= Start.Y ? -1 : 1;
                    var head = new StreamGeometry();
                    using (StreamGeometryContext context = head.Open())
                    {
                        context.BeginFigure(end, true, true);
                        context.LineTo(new Point(end.X - ArrowSize, end.Y + direction * ArrowSize), true, false);
                        context.LineTo(new Point(end.X + ArrowSize, end.Y + direction * ArrowSize), true, false);
                    }
                    geometry.Children.Add(head);
                }
                return geometry;
            }
        }
    }
}
