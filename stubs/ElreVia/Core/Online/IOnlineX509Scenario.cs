// Stand-in for the host platform: a certificate use case on a device.

namespace _3S.ElreVia.Core.Online
{
    public interface IOnlineX509Scenario
    {
    }
}
