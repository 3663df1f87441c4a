// Stand-in for the host platform: makes the filter of the logger page of a connector's editor;
// null shows every entry.
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.DeviceEditor
{
    public interface ILoggerPageFilterFactory
    {
        ILoggerPageFilter CreateLoggerPageFilter(IConnector connector);
    }
}
