using System;
using System.IO;

namespace FenveZa.Comms.DupMessages
{
    /// <summary>
    /// The drive's answer to the executable program header request: the command byte, then the ids of the
    /// program's code and of its data (16 bytes each).
    /// </summary>
    public class ReadExecutableProgramHeaderResponse
    {
        private const int GuidLength = 16;

        public Guid CodeGuid { get; private set; }

        public Guid DataGuid { get; private set; }

        public static ReadExecutableProgramHeaderResponse Parse(byte[] bytes)
        {
            if (bytes == null)
                throw new ArgumentNullException(nameof(bytes));
            Commands command;
            bool isError;
            DupMessaging.GetCommandAndError(bytes[0], out command, out isError);
            if (command != Commands.ReadExecutableImageHeader || isError || bytes.Length < 1 + 2 * GuidLength)
                throw new InvalidDataException("The data is no Read Executable Program Header response");
            var code = new byte[GuidLength];
            var data = new byte[GuidLength];
            Array.Copy(bytes, 1, code, 0, GuidLength);
            Array.Copy(bytes, 1 + GuidLength, data, 0, GuidLength);
            return new ReadExecutableProgramHeaderResponse { CodeGuid = new Guid(code), DataGuid = new Guid(data) };
        }
    }
}
