// Stand-in for the host platform: the trace configuration.
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface ITraceConfigDialog4
    {
        /// <summary>The packet to configure, of the element's visualization in the application.</summary>
        void Initialize(int nProjectHandle, System.Guid guidApplication, System.Guid objectGuid, ITraceMgrPacket packet, IVisualElem elem);

        System.Windows.Forms.DialogResult ShowDialogAndStorePosition(System.Windows.Forms.IWin32Window owner);
    }
}
