// Stand-in for the host platform: durations of a millisecond time axis as TIME literals, through the trace configuration
// utilities (which count microseconds).
using System;
using _3S.ElreVia.Host;

namespace _3S.ElreVia.VisualElem.Trace.Common
{
    public static class TraceConfigurationUtilitiesWrapper
    {
        /// <summary>A duration (T#1s500ms, LTIME#…, or a plain number of the axis's unit) in milliseconds, or microseconds.</summary>
        public static bool ParseDuration(string stDuration, bool bMicroSeconds, out double dDuration)
        {
            double dMicros;
            if (TraceConfigurationUtilities.ParseDurationMicros(stDuration, out dMicros))
            {
                dDuration = bMicroSeconds ? dMicros : dMicros / 1000.0;
                return true;
            }
            return new TraceConfigurationUtilities().ParseIECToDouble(stDuration, out dDuration);
        }

        /// <summary>Milliseconds as a TIME literal.</summary>
        public static string TimeToStr(double dMilliseconds, int iPrecision) => new TraceConfigurationUtilities().TimeToStr(dMilliseconds * 1000.0, iPrecision);
    }
}
