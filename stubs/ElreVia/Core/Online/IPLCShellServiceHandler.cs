// Stand-in for the host platform: runs commands of the device's PLC shell.

namespace _3S.ElreVia.Core.Online
{
    public interface IPLCShellServiceHandler
    {
    }
}
