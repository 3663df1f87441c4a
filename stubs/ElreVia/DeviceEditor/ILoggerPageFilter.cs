// Stand-in for the host platform: which entries of the device's logger the logger page shows.
using _3S.ElreVia.Core.Online;

namespace _3S.ElreVia.DeviceEditor
{
    public interface ILoggerPageFilter
    {
        bool ShowLoggerEntry(ILoggerEntries loggerEntry);
    }
}
