/*
 * Defines the errors that WebSocketWrapper.ReceiveAsync throws while joining message fragments,
 * under one abstract base so callers can catch both together. Each type keeps the standard
 * exception constructors, including the protected serialization constructor that goes with the
 * Serializable attribute.
 */
using System;
using System.Runtime.Serialization;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.WebSocket
{
    [Serializable]
    public abstract class ZaldetorWebSocketException : Exception
    {
        public ZaldetorWebSocketException()
        {
        }

        public ZaldetorWebSocketException(string message) : base(message)
        {
        }

        public ZaldetorWebSocketException(string message, Exception inner) : base(message, inner)
        {
        }

        protected ZaldetorWebSocketException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }


    /// <summary>
    /// Thrown when a later fragment's message type differs from the first fragment's, such as
    /// binary arriving after text.
    /// </summary>
    [Serializable]
    public class ReassemblyMessageTypeMismatchException : ZaldetorWebSocketException
    {
        public ReassemblyMessageTypeMismatchException()
        {
        }

        public ReassemblyMessageTypeMismatchException(string message) : base(message)
        {
        }

        public ReassemblyMessageTypeMismatchException(string message, Exception inner) : base(message, inner)
        {
        }

        protected ReassemblyMessageTypeMismatchException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    /// <summary>
    /// Thrown when the receive buffer fills before the message's final fragment arrives.
    /// </summary>
    [Serializable]
    public class ReassemblyBufferOverflowException : ZaldetorWebSocketException
    {
        public ReassemblyBufferOverflowException()
        {
        }

        public ReassemblyBufferOverflowException(string message) : base(message)
        {
        }

        public ReassemblyBufferOverflowException(string message, Exception inner) : base(message, inner)
        {
        }

        protected ReassemblyBufferOverflowException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
