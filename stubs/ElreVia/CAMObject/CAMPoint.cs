// Stand-in for the host platform: a cam point; every value may be edited.
namespace _3S.ElreVia.CAMObject
{
    public class CAMPoint : ICAMPoint2
    {
        public CAMPoint(double dX, double dY, double dV, double dA, double dJ)
        {
            X = dX;
            Y = dY;
            V = dV;
            A = dA;
            J = dJ;
        }

        public double X { get; set; }

        public double Y { get; set; }

        public double V { get; set; }

        public double A { get; set; }

        public double J { get; set; }

        public bool IsXEditable => true;

        public bool IsYEditable => true;

        public bool IsVEditable => true;

        public bool IsAEditable => true;

        public bool IsJEditable => true;

        public object Clone() => MemberwiseClone();

        internal static CAMPoint From(ICAMPoint p) => new CAMPoint(p.X, p.Y, p.V, p.A, p.J);
    }
}
