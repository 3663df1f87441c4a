namespace FenveZa.ElreVia.Comms.Address
{
    using System;

    /// <summary>
    /// Custom Exception to indicate that the Address Format is invalid
    /// </summary>
    public class InvalidAddressFormatException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidAddressFormatException"/> class.
        /// </summary>
        public InvalidAddressFormatException() : base("Invalid Address Format")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidAddressFormatException"/> class.
        /// </summary>
        /// <param name="strMessage">Content of the Exception</param>
        public InvalidAddressFormatException(string strMessage) : base(strMessage)
        {
        }
    }
}
