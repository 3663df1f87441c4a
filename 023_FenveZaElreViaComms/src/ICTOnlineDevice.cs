namespace FenveZa.ElreVia.Comms
{
    using _3S.ElreVia.Core.Online;

    /// <summary>
    /// Exposes fenveza extensions to the new device download mechanism.
    /// </summary>
    public interface ICTOnlineDevice
    {
        /// <summary>
        /// Raised before we create the online application on the target.
        /// This is the best point at which to perform any last-minute modifications (e.g. setting register 5 switches on DS402 devices).
        /// </summary>
        event CancellableOnlineEventHandler BeforeCreateAppOnDevice;
    }
}
