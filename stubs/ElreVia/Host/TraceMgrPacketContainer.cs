// Stand-in for the host platform: the value of a trace or trend element's Trace member, holding the trace manager's packet.
using _3S.ElreVia.VisualElem;

namespace _3S.ElreVia.Host
{
    public class TraceMgrPacketContainer : ITraceMgrPacketContainer
    {
        public TraceMgrPacketContainer(ITraceMgrPacket packet)
        {
            Packet = packet;
        }

        public ITraceMgrPacket Packet { get; set; }
    }
}
