// Stand-in for the host platform: a tag of a service request that holds data.

namespace _3S.ElreVia.Core.Online
{
    public interface IDataNodeWriter
    {
        void Write(string stValue, System.Text.Encoding encoding);

        void Write(uint value);

        void Write(int value);

        void Write(byte value);

        void Write(ushort value);

        void Write(byte[] data);

        /// <summary>Pads the tag's data to its alignment with the byte.</summary>
        void AlignWithFillByte(byte byFill);

        /// <summary>The bytes written to the tag so far.</summary>
        int Size { get; }
    }
}
