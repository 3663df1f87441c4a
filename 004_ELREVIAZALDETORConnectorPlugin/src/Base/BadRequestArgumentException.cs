using System;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Base
{
    /// <summary>
    /// Exception for bad requests.
    /// </summary>
    internal class BadRequestArgumentException : ArgumentException
    {
        private string _message;
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="paramName"></param>
        public BadRequestArgumentException(string message, string paramName) : base(message, paramName)
        {
            _message = message;
        }

        /// <summary>
        /// Gets the error message and the name of the parameter that caused this exception.
        /// </summary>
        public override string Message
        {
            get
            {
                // Returns the message alone. ArgumentException.Message would append the parameter
                // name, which ParamName still holds.
                return _message;
            }
        }
    }
}
