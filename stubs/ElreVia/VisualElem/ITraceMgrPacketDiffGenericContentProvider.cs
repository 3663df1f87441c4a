// Stand-in for the host platform: a compare that gives the trace packet of the compared object as accepted.
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.VisualElem
{
    public interface ITraceMgrPacketDiffGenericContentProvider
    {
        ITraceMgrPacket GetPacket(IObject modifiableObject);
    }
}
