// Stand-in for the host platform: a cam segment, a copy of its type and end points. "Poly5" is the
// polynomial of degree 5 that meets position, velocity and acceleration at both ends; "Line" joins
// the two positions straight. Two segments are equal when type and end points are.
using System;

namespace _3S.ElreVia.CAMObject
{
    public class CAMSegment : ICAMSegment2
    {
        private readonly double[] _c = new double[6];
        private readonly double _h;

        public CAMSegment(string stType, ICAMPoint start, ICAMPoint end)
        {
            Type = stType;
            StartPoint = CAMPoint.From(start);
            EndPoint = CAMPoint.From(end);
            _h = end.X - start.X;
            double h = _h == 0 ? 1 : _h, dy = end.Y - start.Y;
            if (stType == CAMSegmentManager.Line)
            {
                _c[0] = start.Y;
                _c[1] = dy;
                return;
            }
            double d0 = start.V * h, d1 = end.V * h, dd0 = start.A * h * h, dd1 = end.A * h * h;
            _c[0] = start.Y;
            _c[1] = d0;
            _c[2] = dd0 / 2;
            _c[3] = 10 * dy - 6 * d0 - 4 * d1 - (3 * dd0 - dd1) / 2;
            _c[4] = -15 * dy + 8 * d0 + 7 * d1 + (3 * dd0 - 2 * dd1) / 2;
            _c[5] = 6 * dy - 3 * d0 - 3 * d1 - (dd0 - dd1) / 2;
        }

        public string SegmentType => Type;

        public string Type { get; }

        public ICAMPoint StartPoint { get; }

        public ICAMPoint EndPoint { get; }

        public bool IsInside(double dX) => dX >= StartPoint.X && dX <= EndPoint.X;

        public double GetY(double dX) => Derivative(dX, 0);

        public double GetV(double dX) => Derivative(dX, 1);

        public double GetA(double dX) => Derivative(dX, 2);

        public double GetJ(double dX) => Derivative(dX, 3);

        /// <summary>The n-th derivative by the master position.</summary>
        private double Derivative(double dX, int n)
        {
            if (_h == 0)
                return n == 0 ? StartPoint.Y : 0;
            double t = (dX - StartPoint.X) / _h, sum = 0;
            for (int k = 5; k >= n; k--)
            {
                double f = 1;
                for (int m = 0; m < n; m++)
                    f *= k - m;
                sum = sum * t + f * _c[k];
            }
            return sum / Math.Pow(_h, n);
        }

        public object Clone() => new CAMSegment(Type, StartPoint, EndPoint);

        public override bool Equals(object obj)
        {
            return obj is CAMSegment s && s.Type == Type && Same(s.StartPoint, StartPoint) && Same(s.EndPoint, EndPoint);
        }

        public override int GetHashCode() => (Type ?? "").GetHashCode() ^ StartPoint.X.GetHashCode() ^ EndPoint.X.GetHashCode();

        private static bool Same(ICAMPoint a, ICAMPoint b) => a.X == b.X && a.Y == b.Y && a.V == b.V && a.A == b.A && a.J == b.J;
    }
}
