// Stand-in for the host platform: a device description with the runtime's details.

namespace _3S.ElreVia.Core.Online
{
    public interface ITargetDescription4 : ITargetDescription3
    {
        uint RtsMaxChannels { get; set; }

        string SerialNumber { get; set; }

        uint Flags { get; set; }

        byte ByteOrder { get; set; }

        short GwRtsNsVersion { get; set; }

        uint GwClientGwVersion { get; set; }

        GwClient.BlockDriverType RuntimeBlockDriver { get; set; }

        GwClient.BlockDriverType GatewayBlockDriver { get; set; }

        RuntimeEncryptionSupport Encryption { get; set; }

        void SetOemData(byte[] data);
    }
}
