// Stand-in for the host platform: the trace part's initial value of a trend element's Trace member (the member whose
// pragma {attribute 'InitialValueProvider' := '...'} names this provider): a container with a new packet named as a new
// trend recording object is named ("TrendRecording", the base name of 068's trend recording objects); the editor makes
// the name unique among the application's recordings.
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.VisualElem;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{9E251D5E-4E79-46A3-B2D0-0F08D451C019}")]
    public class TrendPacketInitialValueProvider : IInitialValueProvider
    {
        public object GetInitialValue(object typeNode) => new TraceMgrPacketContainer(new TraceMgrPacket { PacketName = "TrendRecording" });
    }
}
