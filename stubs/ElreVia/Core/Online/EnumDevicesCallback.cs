// Stand-in for the host platform: called for each device a gateway finds.

namespace _3S.ElreVia.Core.Online
{
    public delegate void EnumDevicesCallback(ITargetDescription targetDescription, System.IAsyncResult asyncResult);
}
