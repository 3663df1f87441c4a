namespace FenveZa.ElreVia.Comms
{
    /// <summary>
    /// Structure containing gateway driver server parameters.
    /// </summary>
    public enum GatewayDriverServerParameters
    {
        /// <summary>
        /// The protocol to use while communicating with the device(s).
        /// </summary>
        /// <remarks>
        ///     Pretty much required for all calls other than where explicitly noted.
        /// </remarks>
        Protocol = 0,

        /// <summary>
        /// The start address to scan from.
        /// </summary>
        /// <remarks>
        ///     IP for UDP, CT Address 1-247 (inclusive) for RS485 (T_CAN_BUS means don't care).
        /// </remarks>
        NodeSearchFromAddress,

        /// <summary>
        /// The end address to scan up to.
        /// </summary>
        /// <remarks>
        ///     IP for UDP, CT Address 0-247 (inclusive) for RS485, CAN.
        /// </remarks>
        NodeSearchToAddress,

        /// <summary>
        /// The com port number to communicate with, if required.
        /// </summary>
        ComPortNumber,

        /// <summary>
        /// The baudrate to communicate with, if required.
        /// </summary>
        BaudRate,

        /// <summary>
        /// Itemizes the number of supported parameters within this method.
        /// </summary>
        ParameterCount
    }
}
