// Stand-in for the host platform: the trace configuration's time and value texts (TIME/LTIME literals, IEC numbers).
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.VisualElem.Trace.Common;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{8C1D5E2A-6F47-4B39-A0D2-3E91B7C45F68}")]
    public class TraceConfigurationUtilities : ITraceConfigurationUtilities
    {
        private static readonly Regex s_duration = new Regex(@"^(?:L?T|L?TIME)#(?:(\d+(?:\.\d+)?)(d|h|ms|m|s|us|ns)_?)+$", RegexOptions.IgnoreCase);

        private static readonly string[] s_units = { "d", "h", "m", "s", "ms", "us" };

        private static readonly double[] s_unitMicros = { 86400e6, 3600e6, 60e6, 1e6, 1e3, 1 };

        public string TimeToStr(double dMicroseconds, double dPrecision) => "T#" + Duration(dMicroseconds);

        public string LTimeToStr(double dMicroseconds, int iPrecision) => "LTIME#" + Duration(dMicroseconds);

        public string ValueToStr(double dValue, int iPrecision) => dValue.ToString("R", CultureInfo.InvariantCulture);

        public bool ParseIECToDouble(string stValue, out double dValue)
        {
            dValue = 0.0;
            if (string.IsNullOrWhiteSpace(stValue))
                return false;
            string st = stValue.Trim().Replace("_", string.Empty);
            int iHash = st.IndexOf('#');
            if (iHash > 0 && !char.IsDigit(st[0]))
                st = st.Substring(iHash + 1);
            iHash = st.IndexOf('#');
            if (iHash > 0)
            {
                int iBase;
                if (!int.TryParse(st.Substring(0, iHash), out iBase) || (iBase != 2 && iBase != 8 && iBase != 16))
                    return false;
                try
                {
                    dValue = Convert.ToUInt64(st.Substring(iHash + 1), iBase);
                    return true;
                }
                catch (FormatException)
                {
                    return false;
                }
            }
            return double.TryParse(st, NumberStyles.Float, CultureInfo.InvariantCulture, out dValue);
        }

        /// <summary>A TIME/LTIME literal in microseconds.</summary>
        public static bool ParseDurationMicros(string stDuration, out double dMicros)
        {
            dMicros = 0.0;
            Match match = s_duration.Match(stDuration?.Trim() ?? string.Empty);
            if (!match.Success)
                return false;
            for (int i = 0; i < match.Groups[1].Captures.Count; i++)
            {
                double dAmount = double.Parse(match.Groups[1].Captures[i].Value, CultureInfo.InvariantCulture);
                string stUnit = match.Groups[2].Captures[i].Value.ToLowerInvariant();
                dMicros += "ns" == stUnit ? dAmount / 1000.0 : dAmount * s_unitMicros[Array.IndexOf(s_units, stUnit)];
            }
            return true;
        }

        private static string Duration(double dMicroseconds)
        {
            long lRest = (long)Math.Round(dMicroseconds);
            if (0 == lRest)
                return "0ms";
            StringBuilder sb = new StringBuilder(lRest < 0 ? "-" : string.Empty);
            lRest = Math.Abs(lRest);
            for (int i = 0; i < s_units.Length; i++)
            {
                long lCount = lRest / (long)s_unitMicros[i];
                if (lCount > 0)
                    sb.Append(lCount).Append(s_units[i]);
                lRest %= (long)s_unitMicros[i];
            }
            return sb.ToString();
        }
    }
}
