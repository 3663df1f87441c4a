// Stand-in for the host platform: one entry of a device's logger: the component that wrote it and
// its codes.
namespace _3S.ElreVia.Core.Online
{
    public interface ILoggerEntries
    {
        uint CmpID { get; }

        uint ErrorID { get; }

        uint InfoID { get; }

        string Info { get; }
    }
}
