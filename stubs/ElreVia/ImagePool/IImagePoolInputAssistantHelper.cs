// Stand-in for the host platform: the image pool's input assistance.
using System;

namespace _3S.ElreVia.ImagePool
{
    public interface IImagePoolInputAssistantHelper
    {
        void Initialize(int nProjectHandle, Guid objectGuid);

        /// <summary>Lets the user choose an image of the project's image pools; the image's id, or empty where none was chosen.</summary>
        string OpenImagePoolInputAssistantDialog(System.Windows.Forms.IWin32Window owner, System.Windows.Forms.Control control, string stValue);
    }
}
