// Stand-in for the host platform: an expression whose value the device reads while it is monitored.

namespace _3S.ElreVia.Core.Online
{
    public interface IMonitoringExpression
    {
    }
}
