/*
 * A monitor's communication health; zero, the default, means unknown.
 */
namespace FenveZa.OfflineCyclicData.Monitoring
{
    public enum CommsState
    {
        Unknown = 0,

        Ok = 1,

        Timeout = 2
    } 
}
