// Stand-in for the host platform: a value that holds a trace manager's packet (a trace or trend element's).
namespace _3S.ElreVia.VisualElem
{
    public interface ITraceMgrPacketContainer
    {
        ITraceMgrPacket Packet { get; set; }
    }
}
