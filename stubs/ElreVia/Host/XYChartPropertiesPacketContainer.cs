// Stand-in for the host platform: the value of an XY chart element's chart member, holding the chart's properties.
using _3S.ElreVia.VisualElem;

namespace _3S.ElreVia.Host
{
    public class XYChartPropertiesPacketContainer : IXYChartPropertiesPacketContainer
    {
        public XYChartPropertiesPacketContainer(IXYChartPropertiesPacket packet)
        {
            Packet = packet;
        }

        public IXYChartPropertiesPacket Packet { get; set; }
    }
}
