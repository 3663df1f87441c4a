namespace FenveZa.ElreVia.Comms.Address
{
    using System;
    using System.Net;

    /// <summary>
    /// IP address extension method
    /// </summary>
    public static class IPExtensions
    {
        /// <summary>
        /// Convert an ip address to an integer
        /// </summary>
        /// <param name="ip">IP Address of the host</param>
        /// <returns>The integer equivalent of the IP address</returns>
        public static int ToInteger(this System.Net.IPAddress ip)
        {
            if (ip == null)
            {
                throw new ArgumentNullException("ip");
            }

            // Only the first four bytes are used, so this expects an IPv4 address; an IPv6 address
            // would lose its remaining bytes.
            var ipAddressComponents = ip.GetAddressBytes();
            return (ipAddressComponents[0] << 24)
            + (ipAddressComponents[1] << 16)
            + (ipAddressComponents[2] << 8)
            + (ipAddressComponents[3]);
        }

        /// <summary>
        /// Compare one IP address to another.
        /// </summary>
        /// <param name="iP1">IP address of a host</param>
        /// <param name="iP2">IP address of a host</param>
        /// <returns>
        /// a value that indicates the relative order of the objects being compared.
        /// The return value has these meanings: Less than zero - This instance is less than value.
        /// Zero - This instance is equal to value.
        /// Greater than zero - This instance is greater than value.
        /// </returns>
        public static int Compare(this System.Net.IPAddress iP1, System.Net.IPAddress iP2)
        {
            if (iP1 == null)
            {
                throw new ArgumentNullException("iP1");
            }

            if (iP2 == null)
            {
                throw new ArgumentNullException("iP2");
            }

            // Casting to uint makes addresses compare in octet order, so 192.x sorts after 10.x
            // even though its signed integer is negative.
            var ipValue1 = (uint)ToInteger(iP1);
            var ipValue2 = (uint)ToInteger(iP2);

            return ipValue1.CompareTo(ipValue2);
        }
    }
}
