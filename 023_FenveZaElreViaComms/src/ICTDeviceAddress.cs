namespace FenveZa.ElreVia.Comms
{
    using System.Net;
    using _3S.ElreVia.Core.Online;
    using CommsServer;

    /// <summary>
    /// Represents a valid CT device address that is supported by the comms app interface.
    /// </summary>
    public interface ICTDeviceAddress : IDeviceAddress
    {
        /// <summary>
        /// Gets the baud rate to use for connection to the device.
        /// </summary>
        BaudRate.T_BAUD_RATE BaudRate { get; }

        /// <summary>
        /// Gets the protocol to use to communicate with the device.
        /// </summary>
        Protocol.T_PROTOCOL Protocol { get; }

        /// <summary>
        /// Gets the option number of the device, for forwarding.
        /// </summary>
        int OptionNumber { get; }

        /// <summary>
        /// Gets the comport number of the device, for serial connections.
        /// </summary>
        int ComPort { get; }

        /// <summary>
        /// Gets the address of the NIC being used to get to this device.
        /// </summary>
        IPAddress InterfaceAddress { get; }

        /// <summary>
        /// Sets the specified communications address and protocol against the current
        /// device.
        /// </summary>
        /// <param name="commsAddress">A structure providing the communications address
        /// information to use.</param>
        /// <param name="protocol">A structure providing the communications protocol
        /// information to use.</param>
        void SetCTAddress(CommsAddress commsAddress, Protocol protocol);

        /// <summary>
        /// Specifies the address of the NIC that will be used to communicate with the
        /// device.
        /// </summary>
        /// <param name="address">The address of the NIC to use.</param>
        void SetInterfaceAddress(IPAddress address);

        /// <summary>
        /// Creates a communications address for the device. Really just mapping out
        /// the stored members.
        /// </summary>
        /// <returns>A structure providing the communications address
        /// information to use.</returns>
        CommsAddress CreateCommsAddress();

        /// <summary>
        /// Creates a structure holding the communications protocol.
        /// </summary>
        /// <returns>A structure providing the communications protocol
        /// information to use.</returns>
        Protocol CreateCommsProtocol();
    }
}
