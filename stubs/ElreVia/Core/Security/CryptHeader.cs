// Stand-in for the host platform: the header before the TLS records of a secure request or answer.
using System;

namespace _3S.ElreVia.Core.Security
{
    public class CryptHeader
    {
        public const int Size = 24;

        public uint RequestId { get; set; }

        /// <summary>How many TLS records follow.</summary>
        public uint TlsBlockCount { get; set; }

        /// <summary>The length of the plain data the records carry.</summary>
        public int ServiceLength { get; set; }

        /// <summary>The length of the records.</summary>
        public int DataLength { get; set; }

        public void Write(byte[] buffer, int offset)
        {
            BitConverter.GetBytes(RequestId).CopyTo(buffer, offset);
            BitConverter.GetBytes(TlsBlockCount).CopyTo(buffer, offset + 4);
            BitConverter.GetBytes(ServiceLength).CopyTo(buffer, offset + 8);
            BitConverter.GetBytes(DataLength).CopyTo(buffer, offset + 12);
        }

        public static CryptHeader Read(byte[] buffer, int offset)
        {
            return new CryptHeader
            {
                RequestId = BitConverter.ToUInt32(buffer, offset),
                TlsBlockCount = BitConverter.ToUInt32(buffer, offset + 4),
                ServiceLength = BitConverter.ToInt32(buffer, offset + 8),
                DataLength = BitConverter.ToInt32(buffer, offset + 12),
            };
        }
    }
}
