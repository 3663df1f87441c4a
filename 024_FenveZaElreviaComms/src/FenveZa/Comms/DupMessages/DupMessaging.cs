namespace FenveZa.Comms.DupMessages
{
    /// <summary>
    /// The DUP messages tunnelled to a drive's user program: reads the command byte of its
    /// responses, the command ID in the low seven bits, the error flag in the top bit.
    /// </summary>
    public static class DupMessaging
    {
        private const byte ErrorFlag = 0x80;

        /// <summary>
        /// Splits a response's command byte into the command it answers and whether it reports an error.
        /// </summary>
        public static void GetCommandAndError(byte commandByte, out Commands command, out bool isError)
        {
            command = (Commands)(commandByte & ~ErrorFlag);
            isError = (commandByte & ErrorFlag) != 0;
        }

        /// <summary>The request for the executable program header (its code and data ids): the command byte alone.</summary>
        public static byte[] CreateExecutableProgramHeaderRequest() => new[] { (byte)Commands.ReadExecutableImageHeader };

        /// <summary>The request for one of the program's information strings: the command byte, then the string's number.</summary>
        public static byte[] CreateReadProgramInfoStringRequest(ProgramInfoStrings infoString) =>
            new[] { (byte)Commands.ReadProgramInformationString, (byte)infoString };

        /// <summary>
        /// The request that reads the heap: the command byte, the length, the offset and the offset behind the pointer
        /// there (each in the target's byte order), and whether to follow the pointer.
        /// </summary>
        public static byte[] CreateReadProgramHeapRequest(byte length, ushort offset, ushort dereferenceOffset, FenveZa.ElreVia.Comms.HeapReadModes readMode, _3S.ElreVia.Core.Online.TargetByteOrder byteOrder)
        {
            bool bigEndian = byteOrder == _3S.ElreVia.Core.Online.TargetByteOrder.BigEndian;
            return new[]
            {
                (byte)Commands.ReadProgramHeap, length,
                bigEndian ? (byte)(offset >> 8) : (byte)offset, bigEndian ? (byte)offset : (byte)(offset >> 8),
                bigEndian ? (byte)(dereferenceOffset >> 8) : (byte)dereferenceOffset, bigEndian ? (byte)dereferenceOffset : (byte)(dereferenceOffset >> 8),
                (byte)readMode,
            };
        }

        /// <summary>The request that writes the value at the heap offset: the command byte, the offset (low byte first), the length, the value.</summary>
        public static byte[] CreateWriteProgramHeapRequest(ushort offset, byte[] value)
        {
            var request = new byte[4 + value.Length];
            request[0] = (byte)Commands.WriteProgramHeap;
            request[1] = (byte)offset;
            request[2] = (byte)(offset >> 8);
            request[3] = (byte)value.Length;
            value.CopyTo(request, 4);
            return request;
        }
    }
}
