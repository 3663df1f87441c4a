using System;
using System.IO;

namespace FenveZa.Comms.DupMessages
{
    /// <summary>The result of a DUP request.</summary>
    public enum DupResponseResult
    {
        OK,
        Failed,
    }

    /// <summary>The drive's answer to a read of its program heap: the command byte, then the bytes read.</summary>
    public class ReadProgramHeapResponse
    {
        public DupResponseResult Result { get; private set; }

        public byte[] Data { get; private set; }

        public static ReadProgramHeapResponse Parse(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0)
                throw new ArgumentException("Can't create a Read Program Heap response with no data", nameof(bytes));
            Commands command;
            bool isError;
            DupMessaging.GetCommandAndError(bytes[0], out command, out isError);
            if (command != Commands.ReadProgramHeap)
                throw new InvalidDataException("The data is no Read Program Heap response");
            var data = new byte[bytes.Length - 1];
            Array.Copy(bytes, 1, data, 0, data.Length);
            return new ReadProgramHeapResponse { Result = isError ? DupResponseResult.Failed : DupResponseResult.OK, Data = data };
        }
    }
}
