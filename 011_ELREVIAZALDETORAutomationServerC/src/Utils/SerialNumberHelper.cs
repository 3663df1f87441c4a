/*
 * Creates, validates and compares device serial numbers. Matching tolerates one dropped trailing
 * character when the core version is below 3.5.15 or unknown and the scanned serial fits a hex
 * pattern of 34 or 25 characters. The pattern checks share one routine: it needs an exact length,
 * dashes at positions 8, 17 and 26 where they fall inside the string, and hex digits everywhere
 * else. Validation stops at the first broken rule and returns an explanation for it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.Utils
{
    public static class SerialNumberHelper
    {
        public const string ID_SETTING_COMPONENT = "SysTarget";
        public const string ID_SETTING_KEY = "SerialNumber";

        public const int MaxSerialNumberLength = 64;

        public static string CreateNewZaldetorIdentification()
        {
            var guid = Guid.NewGuid();
            // The D format gives 36 characters, so the result has 45 characters, all uppercase,
            // within MaxSerialNumberLength.
            return $"ZALDETOR-{guid:D}".ToUpperInvariant();
        }

        public static bool MatchSerialWithRteWorkaround(this string serialFromScan, string realSerial,
            string coreVersion)
        {
            // If the string does not parse, version stays null. The other overload treats null
            // like an old core and allows the truncation match.
            Version.TryParse(coreVersion, out var version);
            return MatchSerialWithRteWorkaround(serialFromScan, realSerial, version);
        }

        public static bool MatchSerialWithRteWorkaround(this string serialFromScan, string realSerial,
            Version coreVersion)
        {
            if (serialFromScan == realSerial)
            {
                return true;
            }

            // Cores at or above RteTruncateFixVersion need an exact match.
            if (coreVersion != null && coreVersion >= RteTruncateFixVersion)
            {
                return false;
            }

            // Accepts a scan missing only the last character of the real serial. For example, a
            // 34-character scan matches a 35-character serial that starts with it, provided the
            // scan fits the pattern.
            if (serialFromScan.Length == realSerial.Length - 1 &&
                realSerial.StartsWith(serialFromScan, StringComparison.Ordinal) &&
                serialFromScan.MayBeTruncatedRteSerial())
            {
                return true;
            }

            return false;
        }

        public static readonly Version RteTruncateFixVersion = new Version(3, 5, 15, 0);

        public static bool IsValidSerialNumber(this string serial,
            [NotNullWhen(false)] out string? explanation)
        {
            // IsNullOrWhiteSpace already covers null. The rules run in order, and only the first
            // failure is reported in explanation.
            if (serial == null || string.IsNullOrWhiteSpace(serial))
            {
                explanation = "Serial number needs non-whitespace!";
                return false;
            }

            if (char.IsWhiteSpace(serial[0]))
            {
                explanation = "Serial number must not start with whitespace.";
                return false;
            }

            if (char.IsWhiteSpace(serial[serial.Length - 1]))
            {
                explanation = "Serial number must not end with whitespace.";
                return false;
            }

            if (serial.Length > MaxSerialNumberLength)
            {
                explanation = $"Serial number must not be longer than {MaxSerialNumberLength} characters.";
                return false;
            }

            // Codes below 32 fail here and codes above 127 fail in the next check, so only
            // characters 32 to 127 pass.
            if (serial.Any(c => c < 32))
            {
                explanation = "Serial number must not contain control characters!";
                return false;
            }

            if (serial.Any(c => c > 127))
            {
                explanation = "Serial number must be ASCII!";
                return false;
            }

            explanation = null;
            return true;
        }

        public static bool MayBeTruncatedRteSerial(this string itemSerial)
        {
            // Length 25 is also accepted. For it, only positions 8 and 17 must be dashes, because
            // position 26 lies past its end.
            var correct = itemSerial.MatchSerialPattern(34);

            return correct || itemSerial.MatchSerialPattern(25);
        }

        public static bool MayBeRegularWinSerial(this string itemSerial)
        {
            // Needs 35 characters, with dashes at 8, 17 and 26 and hex digits elsewhere.
            return itemSerial.MatchSerialPattern(35);
        }

        private static bool MatchSerialPattern(this string itemSerial, int expectedLength)
        {
            if (itemSerial.Length != expectedLength)
            {
                return false;
            }

            for (var i = 0; i < itemSerial.Length; i++)
            {
                if (!IsValidAt(itemSerial[i], i))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The zero-based position alone decides whether a dash or a hex digit is required.
        /// </summary>
        private static bool IsValidAt(char c, int pos)
        {
            switch (pos)
            {
                case 8:
                case 17:
                case 26:
                    return IsMinus(c);
            }

            return IsHex(c);
        }

        private static bool IsMinus(char c)
        {
            return c == '-';
        }

        /// <summary>
        /// Both letter cases are accepted, so pattern checks ignore case in hex digits.
        /// </summary>
        private static bool IsHex(char currentChar)
        {
            //Check if hex digit
            if (currentChar >= '0' && currentChar <= '9')
            {
                return true;
            }
            else if (currentChar >= 'A' && currentChar <= 'F')
            {
                return true;
            }
            else if (currentChar >= 'a' && currentChar <= 'f')
            {
                return true;
            }

            return false;
        }
    }
}
