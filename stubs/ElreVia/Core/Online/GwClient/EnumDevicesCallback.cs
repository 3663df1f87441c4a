// Stand-in for the host platform: called for each device a gateway finds.

using _3S.ElreVia.Core.Online;

namespace _3S.ElreVia.Core.Online.GwClient
{
    public delegate void EnumDevicesCallback(ITargetDescription targetDescription, System.IAsyncResult asyncResult);
}
