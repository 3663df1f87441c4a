// Stand-in for the host platform: a trace packet's extra runtime buffer.
namespace _3S.ElreVia.VisualElem
{
    public interface ITraceMgrPacket2 : ITraceMgrPacket
    {
        uint AdditionalRuntimeBufferForNMilliseconds { get; set; }
    }
}
