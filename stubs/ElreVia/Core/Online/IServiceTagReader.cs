// Stand-in for the host platform: reads the service tags of a device.

namespace _3S.ElreVia.Core.Online
{
    public interface IServiceTagReader : System.Collections.Generic.IEnumerable<IServiceTagReader>
    {
        /// <summary>True for a tag that holds data, false for one that holds other tags (enumerated).</summary>
        bool IsDataTag { get; }

        byte ReadByte();

        /// <summary>The rest of the tag's data.</summary>
        byte[] ReadBytes();

        int TagId { get; }

        ushort ReadUShort();

        int ReadInt();

        uint ReadUInt();

        string ReadString(System.Text.Encoding encoding);
    }
}
