/*
 * Two device states; Ok is first and therefore the default value.
 */
namespace FenveZa.OfflineCyclicData.ViewModel
{
    public enum LinkDeviceState
    {
        Ok,

        Timeout,
    }
}
