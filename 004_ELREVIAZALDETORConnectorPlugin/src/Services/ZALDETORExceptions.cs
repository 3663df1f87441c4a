/*
 * Exception types derived from ZALDETORException, one per edge-gateway failure, so HandleException
 * can choose a message text and key by type. Each constructor only forwards its message, and where
 * offered its inner exception, to the base.
 */
using System;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
    /// <summary>
    /// The type name is spelled as it stands, and HandleException matches it under this exact name.
    /// </summary>
    public class ZALDETORCertifiacteNotFoundException : ZALDETORException
    {
        public ZALDETORCertifiacteNotFoundException(string stMessage) : base(stMessage)
        {
        }

        public ZALDETORCertifiacteNotFoundException(string stMessage, Exception innerException) : base(stMessage, innerException)
        {
        }
    }

    public class ZALDETORConnectToEdgeGatewayException : ZALDETORException
    {
        public ZALDETORConnectToEdgeGatewayException(string stMessage) : base(stMessage)
        {
        }

		public ZALDETORConnectToEdgeGatewayException(string stMessage, Exception innerException) : base(stMessage, innerException)
		{
		}
    }

    public class ZALDETOREdgeGetThumbprintException : ZALDETORException
    {
        public ZALDETOREdgeGetThumbprintException(string stMessage) : base(stMessage)
        {
        }

        public ZALDETOREdgeGetThumbprintException(string stMessage, Exception innerException) : base(stMessage, innerException)
        {
        }
    }

    public class ZALDETORWriteConfigToEdgeException : ZALDETORException
    {
        /// <summary>
        /// Has only the two-argument constructor, so every throw site must supply the causing
        /// exception.
        /// </summary>
        public ZALDETORWriteConfigToEdgeException(string stMessage, Exception innerException) : base(stMessage, innerException)
        {
        }
    }

    public class ZALDETORDeviceNotSupportedException : ZALDETORException
    {
        public ZALDETORDeviceNotSupportedException(string stMessage) : base(stMessage)
        {
        }

        /// <summary>
        /// Besides the message-only form, this type can also wrap a cause.
        /// </summary>
        public ZALDETORDeviceNotSupportedException(string message, Exception inner) : base(message, inner) { }
    }

    public class ZALDETORDeviceNotConfigurableException : ZALDETORException
    {
        /// <summary>
        /// Message-only: this type cannot carry an inner exception.
        /// </summary>
        public ZALDETORDeviceNotConfigurableException(string stMessage) : base(stMessage)
        {
        }
    }
}
