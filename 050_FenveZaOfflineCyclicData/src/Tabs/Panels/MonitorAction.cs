/*
 * Enumerates four internal monitor actions, from release only through none.
 */
namespace FenveZa.OfflineCyclicData.Tabs.Panels
{
    internal enum MonitorAction
    {
        ReleaseOnly,
        RenewDeviceOrLink,
        RenewRxOnlyDevice,
        None

    }
}
