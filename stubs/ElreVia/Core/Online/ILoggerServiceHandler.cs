// Stand-in for the host platform: reads the device's log.

namespace _3S.ElreVia.Core.Online
{
    public interface ILoggerServiceHandler
    {
    }
}
