// Stand-in for the host platform: how the trace configuration shows and reads times and values.
namespace _3S.ElreVia.VisualElem.Trace.Common
{
    public interface ITraceConfigurationUtilities
    {
        /// <summary>A time in microseconds as a TIME literal (T#…).</summary>
        string TimeToStr(double dMicroseconds, double dPrecision);

        /// <summary>A time in microseconds as an LTIME literal (LTIME#…).</summary>
        string LTimeToStr(double dMicroseconds, int iPrecision);

        string ValueToStr(double dValue, int iPrecision);

        /// <summary>An IEC number literal (decimal, exponent, 2#/8#/16# base, typed prefix) as a double.</summary>
        bool ParseIECToDouble(string stValue, out double dValue);
    }
}
