namespace FenveZa.ElreVia.Comms.Firmware
{
    using System;

    /// <summary>
    /// Firmware string helper.
    /// </summary>
    public class StringHelper
    {
        /// <summary>
        /// Extracts the version number from the supplied string for the identifier.
        /// </summary>
        /// <param name="str">The version string.</param>
        /// <param name="identifier">The identifier.</param>
        /// <returns>The version for the identifier in the supplied string.</returns>
        public static string ExtractVersionString(string str, VersionSubStringIdentifier identifier)
        {
            string[] substr = str.Split(';');

            for (int i = 0; i < substr.Length; i++)
            {
                // The identifier is checked on each pass, so an invalid value throws on the first
                // segment, but an empty split result returns "Unknown" instead.
                switch (identifier)
                {
                    case VersionSubStringIdentifier.Firmware:
                        if (substr[i].Contains("FW="))
                        {
                            return substr[i].Substring(substr[i].IndexOf("FW=") + 3);
                        }

                        break;
                    case VersionSubStringIdentifier.Image:
                        if (substr[i].Contains("IM="))
                        {
                            return substr[i].Substring(substr[i].IndexOf("IM=") + 3);
                        }

                        break;
                    case VersionSubStringIdentifier.BootLoader:
                        if (substr[i].Contains("BL="))
                        {
                            return substr[i].Substring(substr[i].IndexOf("BL=") + 3);
                        }

                        break;
                    default:
                        throw new ArgumentOutOfRangeException("identifier");
                }
            }

            // Returned whenever no segment contains the requested key.
            return "Unknown";
        }
    }
}
