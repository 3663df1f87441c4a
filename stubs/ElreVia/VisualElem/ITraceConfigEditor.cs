// Stand-in for the host platform: the trace configuration.
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface ITraceConfigEditor
    {
        /// <summary>The packet to configure for its consumer, with the storage settings of its recording.</summary>
        void Initialize(int nProjectHandle, System.Guid guidApplication, System.Guid objectGuid, ITraceMgrPacket packet, ETraceMgrPacketConsumer consumer, object storageConfigurator, bool bShowStorage);
    }
}
