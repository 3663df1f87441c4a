// Stand-in for the host platform: the plot control: axis systems and graphs of value series, drawn
// into a view rectangle inside the control (ResizeView sets its size, MoveView shifts it), on the
// screen or, through Print, onto a page.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace _3S.ElreVia._PlotLib
{
    /// <summary>
    /// Only the first axis is drawn, and it scales every graph, whatever axis AddGraph was given.
    /// BeginUpdate and EndUpdate nest through a counter: painting waits while it is above zero, and
    /// EndUpdate invalidates when it returns to zero.
    /// </summary>
    public class PlotLib : UserControl
    {
        private readonly List<Axis> _axes = new List<Axis>();
        private readonly List<Graph> _graphs = new List<Graph>();
        private int _updating;
        private Size _viewSize = new Size(100, 100);
        private Point _viewOffset;

        public Color BackColorOnSelection { get; set; }

        internal Rectangle View => new Rectangle(_viewOffset, _viewSize);

        public AxisSystemInterface AddAxis()
        {
            var axis = new Axis();
            _axes.Add(axis);
            return axis;
        }

        public AxisSystemInterface GetAxis(int nIndex) => nIndex >= 0 && nIndex < _axes.Count ? _axes[nIndex] : null;

        public void ClearGraphList() => _graphs.Clear();

        public void AddGraph(AxisSystemInterface axis, GraphTypeConfigClass config) => _graphs.Add(new Graph((Axis)axis, config));

        public GraphInterface GetGraph(int nIndex) => nIndex >= 0 && nIndex < _graphs.Count ? _graphs[nIndex] : null;

        /// <summary>Gives the graph its values: x[0][i], y[0][i] is the i-th value pair.</summary>
        public void FillData(int nGraph, object[][] x, object[][] y)
        {
            // Only the first series of each array is kept; a null one becomes empty.
            _graphs[nGraph].X = x[0] ?? new object[0];
            _graphs[nGraph].Y = y[0] ?? new object[0];
        }

        public void BeginUpdate() => _updating++;

        public void EndUpdate()
        {
            if (_updating > 0 && --_updating == 0)
                Invalidate();
        }

        /// <summary>Sets the size of the view, placed at the control's origin, and of the control.</summary>
        public void ResizeView(Point viewSize, int nWidth, int nHeight, bool bRedraw)
        {
            _viewOffset = Point.Empty;
            _viewSize = new Size(Math.Max(1, viewSize.X), Math.Max(1, viewSize.Y));
            Size = new Size(Math.Max(1, nWidth), Math.Max(1, nHeight));
            if (bRedraw)
                Invalidate();
        }

        /// <summary>Shifts the view by the way from (nFromX, nFromY) to the point.</summary>
        public void MoveView(Point to, int nFromX, int nFromY) => _viewOffset.Offset(to.X - nFromX, to.Y - nFromY);

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_updating == 0)
                Draw(e.Graphics, Point.Empty);
        }

        public void Print(PaintEventArgs e) => Draw(e.Graphics, e.ClipRectangle.Location);

        private void Draw(Graphics g, Point origin)
        {
            using (var back = new SolidBrush(BackColor))
                g.FillRectangle(back, new Rectangle(origin, Size));
            Axis axis = _axes.FirstOrDefault();
            if (axis == null)
                return;
            Rectangle r = View;
            r.Offset(origin);
            AxisSystemConfigClass c = axis.Config;
            Func<PointF, PointF> toPixel = v => axis.ToPixel(v, r);
            var font = c.fDescriptionXFont ?? Font;
            // The X axis lies at the value 0 of Y (or the nearest edge), the Y axis at the first X.
            float yAt = (float)Math.Min(Math.Max(0, axis.Y0), axis.Y1);
            DrawTicks(g, c.psubX, axis.X0, axis.X1, true, r, toPixel, c.tcConverterX, font, yAt);
            DrawTicks(g, c.psubY, axis.Y0, axis.Y1, false, r, toPixel, c.tcConverterY, font, (float)axis.X0);
            float yAxis = toPixel(new PointF(0, yAt)).Y;
            g.DrawLine(c.pPen ?? Pens.Black, r.Left, yAxis, r.Right, yAxis);
            g.DrawLine(c.pPen ?? Pens.Black, r.Left, r.Top, r.Left, r.Bottom);
            if (!string.IsNullOrEmpty(c.stDescriptionXText))
                g.DrawString(c.stDescriptionXText, font, Brushes.Black, r.Right - g.MeasureString(c.stDescriptionXText, font).Width, yAxis + 12);
            if (!string.IsNullOrEmpty(c.stDescriptionYText))
                g.DrawString(c.stDescriptionYText, c.fDescriptionYFont ?? font, Brushes.Black, r.Left + 4, r.Top);
            foreach (Graph graph in _graphs)
            {
                // Zip drops pairs past the shorter series. Null values become NaN, and such points
                // are left out, as are points whose pixel Y has a magnitude of 1e6 or more.
                var points = graph.X.Zip(graph.Y, (x, y) => toPixel(new PointF(ToFloat(x), ToFloat(y))))
                    .Where(p => !float.IsNaN(p.X) && !float.IsNaN(p.Y) && !float.IsInfinity(p.X) && !float.IsInfinity(p.Y) && Math.Abs(p.Y) < 1e6).ToArray();
                Pen pen = graph.Config.pPen ?? Pens.Black;
                if (graph.Config.nType == 6)
                    foreach (PointF p in points)
                        g.DrawRectangle(pen, p.X - 2, p.Y - 2, 4, 4);
                else if (points.Length > 1)
                    g.DrawLines(pen, points);
            }
        }

        private static void DrawTicks(Graphics g, SubDivisionConfigClass[] subs, double v0, double v1, bool bX, Rectangle r,
            Func<PointF, PointF> toPixel, PlotLibTypeConverter converter, Font font, float fAxisAt)
        {
            foreach (SubDivisionConfigClass sub in subs ?? new SubDivisionConfigClass[0])
            {
                // Example: a range of 0 to 10 with fDivision 4 and no fDistance gives a step of
                // 2.5 and ticks at 0, 2.5, 5, 7.5 and 10; a subdivision needing over 500 steps is
                // skipped.
                double step = sub.fDistance > 0 ? sub.fDistance : sub.fDivision > 0 ? (v1 - v0) / sub.fDivision : 0;
                if (!(step > 0) || (v1 - v0) / step > 500)
                    continue;
                for (double v = Math.Ceiling(v0 / step) * step; v <= v1 + step * 1e-9; v += step)
                {
                    PointF p = bX ? toPixel(new PointF((float)v, fAxisAt)) : toPixel(new PointF(fAxisAt, (float)v));
                    if (sub.bGrid && sub.pGridPen != null)
                    {
                        if (bX)
                            g.DrawLine(sub.pGridPen, p.X, r.Top, p.X, r.Bottom);
                        else
                            g.DrawLine(sub.pGridPen, r.Left, p.Y, r.Right, p.Y);
                    }
                    Pen pen = sub.pPen ?? Pens.Black;
                    if (bX)
                        g.DrawLine(pen, p.X, p.Y - sub.nSize, p.X, p.Y + sub.nSize);
                    else
                        g.DrawLine(pen, p.X - sub.nSize, p.Y, p.X + sub.nSize, p.Y);
                    if (sub.nTypeOfLabel == 1)
                    {
                        string text = converter.ToLabel(Math.Abs(v) < step * 1e-9 ? 0 : v);
                        Font f = sub.fLabelFont ?? font;
                        SizeF size = g.MeasureString(text, f);
                        PointF at = bX ? new PointF(p.X - size.Width / 2, p.Y + sub.nSize) : new PointF(p.X - size.Width - sub.nSize, p.Y - size.Height / 2);
                        g.DrawString(text, f, sub.bLabelColor ?? Brushes.Black, at);
                    }
                }
            }
        }

        private static float ToFloat(object o) => o == null ? float.NaN : Convert.ToSingle(o);

        private sealed class Axis : AxisSystemInterface2
        {
            public AxisSystemConfigClass Config = new AxisSystemConfigClass();

            public double X0 => Convert.ToDouble(Config.XFrontiers[0]);

            public double X1 => Convert.ToDouble(Config.XFrontiers[1]);

            public double Y0 => Convert.ToDouble(Config.YFrontiers[0]);

            public double Y1 => Convert.ToDouble(Config.YFrontiers[1]);

            public AxisSystemConfigClass GetProperties() => Config.Copy();

            public void EditProperties(AxisSystemConfigClass config) => Config = config.Copy();

            public PointF ToPixel(PointF v, Rectangle r)
            {
                return new PointF(
                    (float)(r.Left + (v.X - X0) / Span(X0, X1) * r.Width),
                    (float)(r.Bottom - (v.Y - Y0) / Span(Y0, Y1) * r.Height));
            }

            public PointF RealToVirtual(PointF real, PlotLib plot)
            {
                Rectangle r = plot.View;
                return new PointF(
                    (float)(X0 + (real.X - r.Left) / r.Width * Span(X0, X1)),
                    (float)(Y0 + (r.Bottom - real.Y) / r.Height * Span(Y0, Y1)));
            }

            public PointF VirtualToReal(PointF virt, PlotLib plot) => ToPixel(virt, plot.View);

            /// <summary>
            /// Equal frontiers count as a span of 1, which avoids division by zero.
            /// </summary>
            private static double Span(double a, double b) => b - a == 0 ? 1 : b - a;
        }

        private sealed class Graph : GraphInterface
        {
            public Graph(Axis axis, GraphTypeConfigClass config)
            {
                AxisSystem = axis;
                Config = config;
            }

            public Axis AxisSystem { get; }

            public GraphTypeConfigClass Config { get; }

            public object[] X = new object[0];

            public object[] Y = new object[0];

            public AxisSystemInterface GetAxisSystem() => AxisSystem;
        }
    }
}
