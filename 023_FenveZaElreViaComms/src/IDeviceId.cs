namespace FenveZa.ElreVia.Comms
{
    /// <summary>
    /// Interface representing a DUP device id.
    /// </summary>
    public interface IDeviceId
    {
        /// <summary>
        /// Gets the raw value.
        /// </summary>
        /// <value>The raw value.</value>
        uint RawValue { get; }
        /// <summary>
        /// Gets the vendor id.
        /// </summary>
        /// <value>The vendor id.</value>
        ushort VendorId { get; }
        /// <summary>
        /// Gets the target id.
        /// </summary>
        /// <value>The target id.</value>
        ushort TargetId { get; }
    }
}
