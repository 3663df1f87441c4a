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
    }
}
