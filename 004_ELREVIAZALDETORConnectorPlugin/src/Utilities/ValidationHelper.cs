/*
 * Checks text input for server URLs and host names. Only the parse result is used, and the parsed
 * value is thrown away.
 */
using System;
using ELREVIA.ZALDETOR.Connector.Plugin.Extensions;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Utilities
{
    public static class ValidationHelper
    {
        public static bool IsValidServerUrl(this string serverUrl)
        {
            string u = null;
            if (serverUrl.TryParseZaldetorUrl(out u))
            {
                return true;
            }

            return false;
        }

        public static bool IsValidIpAddressOrHostName(this string text)
        {
            UriHostNameType typeOfHost = Uri.CheckHostName(text);

            // Basic and Unknown results, which include null or empty text, make the method return
            // false.
            if (typeOfHost == UriHostNameType.IPv4
                || typeOfHost == UriHostNameType.IPv6
                || typeOfHost == UriHostNameType.Dns)
            {
                return true;
            }

            return false;
        }
    }
}
