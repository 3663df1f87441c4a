// Stand-in for the host platform: a tappet; its clone copies both passes.
namespace _3S.ElreVia.CAMObject
{
    public class CAMTappet : ICAMTappet
    {
        public CAMTappet(double dX)
        {
            X = dX;
        }

        public double X { get; set; }

        public ICAMTappetPass PositivePass { get; private set; } = new CAMTappetPass();

        public ICAMTappetPass NegativePass { get; private set; } = new CAMTappetPass();

        public object Clone()
        {
            var t = new CAMTappet(X);
            t.PositivePass.ActionType = PositivePass.ActionType;
            t.NegativePass.ActionType = NegativePass.ActionType;
            return t;
        }
    }
}
