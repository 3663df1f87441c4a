namespace FenveZa.ElreVia.Comms
{
    /// <summary>
    /// Exposes an interface for accessing SDK CTRL specific parameters.
    /// </summary>
    public interface INetworkHelper
    {
        /// <summary>
        /// Get device details for an individual device
        /// </summary>
        /// <param name="scanDevice">scan result</param>
        /// <returns>IDeviceDetails object containing interpreted information that is easier to deal with</returns>
        IDeviceDetails GetDeviceDetails(object scanDevice);

        /// <summary>
        /// Causes the device to wink its lights.
        /// </summary>
        /// <param name="address">The device address to wink.</param>
        void Wink(ICTDeviceAddress address);
    }
}
