// Stand-in for the host platform: the trace configuration.
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface IConfigurationDialog2
    {
        ITraceMgrPacket ModifiedPacket { get; }
    }
}
