using System;
using System.Globalization;

namespace FenveZa.OfflineCyclicData.Utils
{
    /// <summary>
    /// A time value given in one unit, read in another (rounded up, down, or cut off when the unit
    /// does not divide it), or as text in the largest unit it reaches.
    /// </summary>
    public class TimeValueHelper
    {
        private static readonly long[] NanosPer = { 1, 1000, 1000000, 1000000000, 60000000000 };
        private static readonly string[] Names = { "ns", "µs", "ms", "s", "min" };

        private readonly long _nanos;
        private readonly RoundingMode _rounding;

        public TimeValueHelper(TimeUnit unit, long value, RoundingMode rounding)
        {
            _nanos = value * NanosPer[(int)unit];
            _rounding = rounding;
        }

        /// <summary>The value in the unit.</summary>
        public long As(TimeUnit unit)
        {
            long per = NanosPer[(int)unit];
            long whole = _nanos / per;
            long rest = _nanos % per;
            if (rest > 0 && _rounding == RoundingMode.Up)
            {
                whole++;
            }
            else if (rest < 0 && _rounding == RoundingMode.Down)
            {
                whole--;
            }

            return whole;
        }

        /// <summary>The value in the largest unit it reaches, e.g. "1.5 ms".</summary>
        public string ToLongString()
        {
            int unit = NanosPer.Length - 1;
            while (unit > 0 && Math.Abs(_nanos) < NanosPer[unit])
            {
                unit--;
            }

            return ((decimal)_nanos / NanosPer[unit]).ToString("0.###", CultureInfo.InvariantCulture) + " " + Names[unit];
        }
    }
}
