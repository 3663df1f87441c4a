using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// A position in a visualization: the element it addresses (-1: none), packed into the position of a message
    /// (its low 16 bits).
    /// </summary>
    public class VisualSourcePosition : IVisualSourcePosition2
    {
        public short ElementNumber { get; set; } = -1;

        public long Position
        {
            get { return (ushort)ElementNumber; }
            set { ElementNumber = (short)(value & 0xFFFF); }
        }

        public void SetElementNumber(short nElementNumber)
        {
            ElementNumber = nElementNumber;
        }
    }
}
