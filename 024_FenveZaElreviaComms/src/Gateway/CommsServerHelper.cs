/*
 * Turns dotted address text into a CommsAddress by counting the sections between dots. One or two
 * numeric sections make an RTU address, with the second section as the option number. Four
 * sections make a plain IP address, and five make an IP address whose last section is the option
 * number. Section text that does not parse as an integer, and any other section count, raise
 * ArgumentException naming strAddress.
 */
#region Using directives

using System;

using FenveZa.CommsServer;
using FenveZa.ElreVia.Comms.Properties;

#endregion

namespace FenveZa.ElreVia.Comms.Gateway
{
    public static class CommsServerHelper
    {
        public static CommsAddress CreateCommsAddressFromString(string strAddress)
        {
            // An empty string splits into one empty section, so empty input fails the numeric
            // parse in the one-section case.
            string[] address = strAddress.Split('.');
            int addressLength = address.Length;
            int primaryAddress;
            int optionAddress;

            switch (addressLength)
            {
                case 0:
                    throw new ArgumentException(Resources.CommsServerHelper_EmptyString, "strAddress");

                case 1:
                    if (!int.TryParse(address[0], out primaryAddress))
                    {
                        throw new ArgumentException(Resources.CommsServerHelper_NonNumericalAddress, "strAddress");
                    }
                    return CommsAddress.CreateRTUAddress(primaryAddress);

                case 2:
                    if (!int.TryParse(address[0], out primaryAddress))
                    {
                        throw new ArgumentException(Resources.CommsServerHelper_NonNumericalAddress, "strAddress");
                    }
                    if (!int.TryParse(address[1], out optionAddress))
                    {
                        throw new ArgumentException(Resources.CommsServerHelper_NonNumericOptionAddress, "strAddress");
                    }
                    return CommsAddress.CreateRTUAddressWithOption(primaryAddress, optionAddress);

                case 4:
                    // The four sections are passed on whole and not parsed here; only the option
                    // section of the five-section form is checked.
                    return CommsAddress.CreateIPAddress(strAddress);

                case 5:
                    if (!int.TryParse(address[4], out optionAddress))
                    {
                        throw new ArgumentException(Resources.CommsServerHelper_NonNumericOptionAddress, "strAddress");
                    }
                    return CommsAddress.CreateIPAddressWithOption(strAddress.Remove(strAddress.LastIndexOf('.')), optionAddress);

                default:
                    throw new ArgumentException("Invalid sections in address", "strAddress");
            }
        }
    }
}
