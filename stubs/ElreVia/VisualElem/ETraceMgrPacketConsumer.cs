// Stand-in for the host platform: who uses a trace packet: a recording, or a visualization's trend.
namespace _3S.ElreVia.VisualElem
{
    public enum ETraceMgrPacketConsumer
    {
        Recorder,
        Visualization,
        e_PacketConsumerVisualization = Visualization
    }
}
