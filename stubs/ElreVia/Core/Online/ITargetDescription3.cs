// Stand-in for the host platform: a device description with the block driver that reaches it.

namespace _3S.ElreVia.Core.Online
{
    public interface ITargetDescription3 : ITargetDescription2
    {
        GwClient.BlockDriverType BlockDriver { get; set; }

        string BlockDriverAddress { get; set; }

    }
}
