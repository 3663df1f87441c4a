// Stand-in for the host platform: name-based guids (RFC 4122): the same names give the same guid.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace _3S.ElreVia.Utilities
{
    public static class GuidHelper
    {
        public enum UUIDVersion
        {
            SHA1 = 5,
            UUIDVersion5 = 5,
            FifthVersion = 5
        }

        /// <summary>The guid of the name in the name space of the two guids.</summary>
        public static Guid CreateNameBasedGuid(Guid nameSpace, Guid guid, string stName, UUIDVersion version)
        {
            byte[] data = ToNetworkOrder(nameSpace.ToByteArray()).Concat(ToNetworkOrder(guid.ToByteArray())).Concat(Encoding.UTF8.GetBytes(stName)).ToArray();
            byte[] hash;
            using (SHA1 sha1 = SHA1.Create())
                hash = sha1.ComputeHash(data);
            byte[] result = hash.Take(16).ToArray();
            result[6] = (byte)((result[6] & 0x0F) | ((int)version << 4));
            result[8] = (byte)((result[8] & 0x3F) | 0x80);
            return new Guid(ToNetworkOrder(result));
        }

        /// <summary>Swaps the first three fields of a guid's bytes between the .NET and the network order.</summary>
        private static byte[] ToNetworkOrder(byte[] bytes)
        {
            byte[] b = (byte[])bytes.Clone();
            Array.Reverse(b, 0, 4);
            Array.Reverse(b, 4, 2);
            Array.Reverse(b, 6, 2);
            return b;
        }

        /// <summary>The name-based guid of the fifth version (SHA-1).</summary>
        public static Guid CreateNameBasedGuid(Guid nameSpace, Guid guid, string stName) => CreateNameBasedGuid(nameSpace, guid, stName, UUIDVersion.FifthVersion);
}
}
