// Stand-in for the host platform: reads the service tags of a device.

namespace _3S.ElreVia.Core.Online
{
    public interface IServiceTagReader
    {
        int TagId { get; }

        ushort ReadUShort();

        int ReadInt();

        uint ReadUInt();

        string ReadString(System.Text.Encoding encoding);
    }
}
