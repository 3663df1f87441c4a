/*
 * Lists monitoring protocol versions; Unknown and Probe are negative, below every numbered
 * version.
 */
namespace FenveZa.OfflineCyclicData.Monitoring
{
    public enum RtmoeVersion
    {
        Unknown = -2,

        Probe = -1,

        EasyModeMonitoring = 0,

        OnePointZero = 1,

        OnePointOne = 2,

        OnePointTwo = 3
    }
}
