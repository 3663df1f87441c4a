// Stand-in for the host platform: an axis of an XY chart with rotated numbers and a text list replacing them (the members the code generation calls).
namespace _3S.ElreVia.VisualElem.XYChart
{
    public interface IXYChartPropertiesAxis3 : IXYChartPropertiesAxis2
    {
        double RotAngle { get; }

        bool RotAligned { get; }

        string TLNumRep { get; }
    }
}
