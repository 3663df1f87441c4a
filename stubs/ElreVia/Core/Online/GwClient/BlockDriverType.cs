// Stand-in for the host platform: the kinds of block driver.

using _3S.ElreVia.Core.Online;

namespace _3S.ElreVia.Core.Online.GwClient
{
    public enum BlockDriverType
    {
        None = 0,
        BD_Ethernet4Router = 1,
    }
}
