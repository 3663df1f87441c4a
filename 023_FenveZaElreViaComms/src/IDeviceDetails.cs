namespace FenveZa.ElreVia.Comms
{
    using System.Net;

    using CommsServer;

    /// <summary>
    /// Represents the set of device type information used when performing a gateway scan.
    /// </summary>
    public interface IDeviceDetails
    {
        /// <summary>
        /// Gets or sets the device's name as reported by the device. Often just the product type.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the device's comms address. This is containing just the current device's address,
        /// i.e. the last portion of an address. It is not containing the full address of the
        /// device you are connected to. This is true even for COMBITRONIC, 3xxxx, eg. the 98 of address 3098.
        /// </summary>
        CommsAddress Address { get; set; }

        /// <summary>
        /// Gets or sets the address of the network interface used to reach the device.
        /// </summary>
        IPAddress InterfaceAddress { get; set; }

        /// <summary>
        /// Gets or sets the protocol this device should respond on.
        /// </summary>
        Protocol Protocol { get; set; }

        /// <summary>
        /// Gets or sets the device's identifier. For 3xxxx option card cases this is under part of a 98 unit ID (e.g. 3098).
        /// For commands supply stuff (and every other UD70 case, other than 3xxxx) this is the part of the address after the first '.'
        /// eg. 19 in 1.19.
        /// </summary>
        DeviceId Id { get; set; }

        /// <summary>
        /// Gets or sets the device type.
        /// </summary>
        /// <remarks>
        /// For UD70 cases, type info appeared. XX, XXXX, XX, where XX = product type, XXXX = derivative, XX = base type.
        /// </remarks>
        uint Type { get; set; }

        /// <summary>
        /// Gets the product type as a more readable string. i.e Commander, Digitax, etc.
        /// </summary>
        /// <remarks>
        /// Derived from the 12 bit information returned in GET VERSION.
        /// </remarks>
        string ProductType { get; }

        /// <summary>
        /// Gets or sets the device's vendor ID.
        /// </summary>
        string Vendor { get; set; }

        /// <summary>
        /// Gets or sets the firmware version reported on the device.
        /// </summary>
        uint Version { get; set; }

        /// <summary>
        /// Gets or sets the option id. Only present for 3xxxx cases (not even present in cases where the 3xxxx is a command/reset option).
        /// Note this is only part of a 3xxxx id. Eg, for 3098 this will be the 98.
        /// </summary>
        int OptionId { get; set; }
    }
}
