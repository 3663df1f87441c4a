// Stand-in for the maker's comms server library: the space of one mounted file system (bytes).
namespace FenveZa.CommsServer
{
    public class MountSpace
    {
        public string MountPoint { get; set; }

        public long TotalSize { get; set; }

        public long FreeSize { get; set; }
    }
}
