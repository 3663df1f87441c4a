/*
 * Holds a time span as nanoseconds and reads it back in nanoseconds, microseconds, milliseconds or
 * seconds. The constructor scales the given value up to nanoseconds once, and each reading scales
 * it down with integer division.
 */
using System;

namespace FenveZa.OfflineCyclicData.Converters
{
    public enum TimeUnit
    {
        Nano,
        Micro,
        Ms,
        Sec
    }

    public class TimeValueConverter
    {
        public TimeValueConverter(TimeUnit unit, long value)
        {
            switch (unit)
            {
                case TimeUnit.Nano:
                    _baseTime = value;
                    break;
                case TimeUnit.Micro:
                    _baseTime = ConvertMicoToNan(value);
                    break;
                case TimeUnit.Ms:
                    _baseTime = ConvertMilliToNan(value);
                    break;
                case TimeUnit.Sec:
                    _baseTime = ConvertSecToNan(value);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("unit");
            }
        }

        public static long ConvertMilliToNan(long value) { return value * NanoPerMilli; }
        public static long ConvertMicoToNan(long value) { return value * NanoPerMicro; }
        public static long ConvertSecToNan(long value) { return value * NanoPerSec; }

        /// <summary>
        /// Downward conversions truncate and never return less than one unit, because values below
        /// one unit are raised to one unit before dividing. For example, 1,500,000 ns reads as 1
        /// ms, and both 0 ns and 999 ns read as 1 µs.
        /// </summary>
        public static long ConvertNanToMico(long value) { if (value < NanoPerMicro) value = NanoPerMicro; return value / NanoPerMicro; }
        public static long ConvertNanToMilli(long value) { if (value < NanoPerMilli) value = NanoPerMilli; return value / NanoPerMilli; }
        public static long ConvertNanToSec(long value) { if (value < NanoPerSec) value = NanoPerSec; return value / NanoPerSec; }

        public long AsNano { get { return _baseTime; } }
        public long AsMicro { get { return ConvertNanToMico(_baseTime); } }
        public long AsMilli { get { return ConvertNanToMilli(_baseTime); } }
        public long AsSec { get { return ConvertNanToSec(_baseTime); } }

        /// <summary>
        /// Picks the matching reading. For example, As(TimeUnit.Sec) on 1,500,000 ns gives 1,
        /// because of the one-unit minimum.
        /// </summary>
        public long As(TimeUnit unit)
        {
            switch (unit)
            {
                case TimeUnit.Nano:
                    return AsNano;
                case TimeUnit.Micro:
                    return AsMicro;
                case TimeUnit.Ms:
                    return AsMilli;
                case TimeUnit.Sec:
                    return AsSec;
                default:
                    throw new ArgumentOutOfRangeException("unit");
            }
        }


        /// <summary>
        /// Nanoseconds per unit: 10^9 per second, 10^6 per millisecond and 10^3 per microsecond.
        /// </summary>
        private const long NanoPerSec = 1000000000;
        private const long NanoPerMilli = 1000000;
        private const long NanoPerMicro = 1000;
        
        /// <summary>
        /// The only state. It is set in the constructor and never changed afterwards, so each
        /// instance holds one fixed span.
        /// </summary>
        private long _baseTime = 0;
    }
}
