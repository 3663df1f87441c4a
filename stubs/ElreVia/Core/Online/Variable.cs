// Stand-in for the host platform: a variable to write to a device: its offset in the application's data and its value's bytes.
namespace _3S.ElreVia.Core.Online
{
    public class Variable
    {
        public Variable(int iOffset, byte[] preparedRawValue)
        {
            Offset = iOffset;
            PreparedRawValue = preparedRawValue;
        }

        public int Offset { get; }

        public byte[] PreparedRawValue { get; }
    }
}
