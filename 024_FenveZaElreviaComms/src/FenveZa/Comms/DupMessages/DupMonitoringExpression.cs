using FenveZa.ElreVia.Comms;

namespace FenveZa.Comms.DupMessages
{
    /// <summary>An expression read from the user program's heap: its offset, the offset behind a pointer there, its length.</summary>
    public class DupMonitoringExpression : IDupMonitoringExpression
    {
        public DupMonitoringExpression(int id, int heapOffset, int dereferenceOffset, HeapReadModes readMode, int length)
        {
            Id = id;
            HeapOffset = heapOffset;
            DereferenceOffset = dereferenceOffset;
            ReadMode = readMode;
            Length = length;
        }

        public int Id { get; }

        public int HeapOffset { get; }

        public int DereferenceOffset { get; }

        public HeapReadModes ReadMode { get; }

        public int Length { get; }

        public byte[] Value { get; set; }

        public MonitoringErrorCode ErrorCode { get; set; }

        public bool IsBaseExpression => true;
    }

    /// <summary>A bit of a value on the heap.</summary>
    public class BitMonitoringExpression : DupMonitoringExpression
    {
        public BitMonitoringExpression(int id, int heapOffset, int dereferenceOffset, HeapReadModes readMode, int length, int bitOffset)
            : base(id, heapOffset, dereferenceOffset, readMode, length)
        {
            BitOffset = bitOffset;
        }

        public int BitOffset { get; }
    }

    /// <summary>A drive parameter (slot, menu, parameter) that a function call in the program reads, its raw value or its value.</summary>
    public class DupParameterValueMonitoringExpression : DupMonitoringExpression
    {
        public DupParameterValueMonitoringExpression(int id, int length, string type, int slot, int menu, int parameter, bool raw)
            : base(id, 0, 0, HeapReadModes.Absolute, length)
        {
            Type = type;
            Slot = slot;
            Menu = menu;
            Parameter = parameter;
            Raw = raw;
        }

        public string Type { get; }

        public int Slot { get; }

        public int Menu { get; }

        public int Parameter { get; }

        public bool Raw { get; }
    }
}
