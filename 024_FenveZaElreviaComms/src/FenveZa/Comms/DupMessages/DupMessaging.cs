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
