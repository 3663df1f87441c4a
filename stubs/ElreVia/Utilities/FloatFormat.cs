// Stand-in for the host platform: a floating-point number as an IEC literal (invariant culture, always with a decimal point or an exponent).
using System.Globalization;

namespace _3S.ElreVia.Utilities
{
    public static class FloatFormat
    {
        /// <summary>The shortest form that reads back as the same value (2.5, 1.0E+20, 3.0).</summary>
        public static string Free(double value)
        {
            string st = value.ToString("R", CultureInfo.InvariantCulture);
            if (st.IndexOfAny(new[] { '.', 'E', 'N', 'I' }) < 0)
                st += ".0";
            return st;
        }
    }
}
