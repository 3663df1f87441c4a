// Stand-in for the host platform: a visual element interface.
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface IXYChartPropertiesPacketContainer
    {
        IXYChartPropertiesPacket Packet { get; set; }
    }
}
