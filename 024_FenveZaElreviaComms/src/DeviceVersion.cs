/*
 * Turns a drive's semicolon-separated version summary into a firmware Version, a device
 * description id and a user program image id. Only ParseVersionSummary sets these properties, and
 * it skips fields it does not recognise.
 */
using System;
using System.Globalization;

namespace FenveZa.ElreVia.Comms
{
    /// <summary>
    /// The firmware version a drive reports in its version summary: fields separated by ';', such as
    /// "fw=V01020304;DDF=1060 2004;img=3" (firmware version, device description id, user program
    /// image id).
    /// </summary>
    public class DeviceVersion : IDeviceVersion
    {
        public string VersionSummary { get; private set; }

        /// <summary>
        /// Stays 0.0 when the summary has no fw field.
        /// </summary>
        public Version Version { get; private set; } = new Version(0, 0);

        public int UserProgramImageId { get; private set; }

        public uint PackedVersion =>
            (uint)(((Version.Major & 0xff) << 24) | ((Version.Minor & 0xff) << 16) | ((Math.Max(Version.Build, 0) & 0xff) << 8) | (Math.Max(Version.Revision, 0) & 0xff));

        public string DeviceDescriptionId { get; private set; }

        /// <summary>Reads the summary; a firmware field of another form than nnnnnnnn or nn.nn.nn.nn throws FormatException.</summary>
        public static DeviceVersion ParseVersionSummary(string versionSummary)
        {
            if (versionSummary == null)
                throw new ArgumentNullException(nameof(versionSummary));
            var result = new DeviceVersion { VersionSummary = versionSummary };
            foreach (string field in versionSummary.Split(';'))
            {
                string f = field.Trim();
                if (f.StartsWith("fw=", StringComparison.OrdinalIgnoreCase))
                {
                    // "V01020304" becomes "01020304"; every leading 'V', 'v' or '#' is removed.
                    string fw = f.Substring(3).TrimStart('V', 'v', '#');
                    if (fw.Length == 8 && fw.IndexOf('.') < 0)
                        fw = fw.Substring(0, 2) + "." + fw.Substring(2, 2) + "." + fw.Substring(4, 2) + "." + fw.Substring(6, 2);
                    if (fw.Length != 11)
                        throw new FormatException("The firmware version is not nnnnnnnn: " + f);
                    result.Version = new Version(fw);
                }
                else if (f.StartsWith("DDF=", StringComparison.OrdinalIgnoreCase))
                    result.DeviceDescriptionId = f.Substring(4);
                else if (f.StartsWith("img=", StringComparison.OrdinalIgnoreCase))
                    result.UserProgramImageId = int.Parse(f.Substring(4), CultureInfo.InvariantCulture);
            }
            return result;
        }

        public override string ToString() => Version.ToString();
    }
}
