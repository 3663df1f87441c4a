// Stand-in for the host platform: a compare that gives the trace packet of one element of the compared object.
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.VisualElem
{
    public interface ITraceMgrPacketDiffGenericContentProvider2 : ITraceMgrPacketDiffGenericContentProvider
    {
        ITraceMgrPacket GetPacket(IObject modifiableObject, int iElemID);
    }
}
