// Stand-in for the host platform: the properties of an XY chart, second version (the members the code generation calls).
namespace _3S.ElreVia.VisualElem.XYChart
{
    public interface IXYChartPropertiesPacket2 : IXYChartPropertiesPacket
    {
        bool GridBack { get; }
    }
}
