/*
 * Picks the boot application driver for a device. It returns the Lanrovel C300 driver when its
 * Matches check accepts the device object and the default driver otherwise; both receive the same
 * image creator.
 */
using _3S.ElreVia.DeviceObject;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services.BootAppDrivers
{
    public static class BootAppDriverFactory
    {
        public static IBootAppDriver GetDriverFor(
            IDeviceObject deviceObj,
            IBootAppImageCreator creator)
        {
            if (LanrovelC300BootAppDriver.Matches(deviceObj))
            {
                return new LanrovelC300BootAppDriver(creator);
            }

            return new DefaultBootAppDriver(creator);
        }
    }
}
