// Stand-in for the host platform: an element member that holds a trace packet.
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface ITraceMgrPacketContainer
    {
        ITraceMgrPacket Packet { get; set; }
    }
}
