// Stand-in for the host platform: the flags of a block-driver address scan.

using _3S.ElreVia.Core.Online;

namespace _3S.ElreVia.Core.Online.GwClient
{
    [System.Flags]
    public enum BlockDriverFlags
    {
        FLAG_DEVSCAN_IP = 1,
    }
}
