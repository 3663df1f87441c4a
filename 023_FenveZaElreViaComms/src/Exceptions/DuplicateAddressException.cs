namespace FenveZa.ElreVia.Comms.Exceptions
{
    using System;

    /// <summary>
    /// Thrown when a project, or drives in a project, have the same comms address (in a download or CiA config).
    /// </summary>
    public class DuplicateAddressException : Exception
    {
        /// <summary>
        /// The standard mismatch text is used only when no explicit message was given.
        /// </summary>
        private bool _useStdMismatchMsg = true;
        private const string StdMismatchedMsg =
            "Duplicate addresses found for different device types in project. Download cannot proceed until these are resolved.";

        /// <summary>
        /// Gets a value indicating whether the devices that have the same address are different device types.
        /// </summary>
        public bool MismatchedDevices { get; }

        /// <summary>
        /// Gets the message that describes the current exception.
        /// </summary>
        public override string Message
        {
            get
            {
                // With mismatchedDevices true and no message, the fixed text replaces the base
                // default message.
                if (_useStdMismatchMsg && MismatchedDevices)
                    return StdMismatchedMsg;
                else
                    return base.Message;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DuplicateAddressException"/> class.
        /// </summary>
        /// <param name="mismatchedDevices">
        /// Indicates if the duplicate devices are of different types.
        /// </param>
        public DuplicateAddressException(bool mismatchedDevices) => MismatchedDevices = mismatchedDevices;

        /// <summary>
        /// Initializes a new instance of the <see cref="DuplicateAddressException"/> class with
        /// a specified error message.
        /// </summary>
        /// <param name="mismatchedDevices">
        /// Indicates if the duplicate devices are of different types.
        /// </param>
        /// <param name="message">The message that describes the error.</param>
        public DuplicateAddressException(bool mismatchedDevices, string message) : base(message)
        {
            MismatchedDevices = mismatchedDevices;
            // An explicit message always wins, even when the devices are mismatched.
            _useStdMismatchMsg = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DuplicateAddressException"/> class with
        /// a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public DuplicateAddressException(string message) : this(false, message) { }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="DuplicateAddressException"/> class.
        /// </summary>
        public DuplicateAddressException() : this(false) { }
    }
}
