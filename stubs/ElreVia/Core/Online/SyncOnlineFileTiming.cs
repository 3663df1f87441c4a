// Stand-in for the host platform: when a synchronised file goes to the device.
namespace _3S.ElreVia.Core.Online
{
    public enum SyncOnlineFileTiming
    {
        Always
    }
}
