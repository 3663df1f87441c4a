namespace FenveZa.ElreVia.Comms
{
    using System;

    /// <summary>
    /// This exception will be used when, for any reason, FenveZa.ElreVia cannot support the firmware version on the device.
    /// It may be because the firmware version will not support this tools functionality, or because this version of the tool was never
    /// designed to support the firmware.
    /// </summary>
    public class UnsupportedFirmwareException : Exception
    {
        /// <summary>
        /// Gets the minimum firmware version required to support the tools functionality.
        /// </summary>
        public Version MinimumVersion { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnsupportedFirmwareException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public UnsupportedFirmwareException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnsupportedFirmwareException"/> class.
        /// </summary>
        /// <param name="minimumVersion"> The minimum version of firmware required to support the types functionality.</param>
        /// <param name="message"> The message that describes the error.</param>
        public UnsupportedFirmwareException(Version minimumVersion, string message)
            : this(message)
        {
            // Left null when the message-only constructor is used, so callers must check before
            // reading it.
            MinimumVersion = minimumVersion;
        }
    }
}
