// Stand-in for the host platform: an entry of a device directory; Name is relative to the folder listed.
namespace _3S.ElreVia.Core.Online
{
    public interface IDirInfo
    {
        string Name { get; }

        bool IsDirectory { get; }

        long Size { get; }
    }
}
