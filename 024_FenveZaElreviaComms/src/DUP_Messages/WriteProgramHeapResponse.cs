using System;
using FenveZa.Comms.DupMessages;

namespace FenveZa.ElreVia.Comms.DUP_Messages
{
	/// <summary>
	/// DUP Write Program Heap Response object
	/// </summary>
	public class WriteProgramHeapResponse
	{
        /// <summary>
        /// Result of the write operation
        /// </summary>
		public WriteResult Result { get; private set; }

        /// <summary>
        /// Fail code if the command failed
        /// </summary>
        public WriteFailCode FailCode { get; private set; }

        /// <summary>
        /// Response data
        /// </summary>
        public byte[] Data { get; private set; }

		/// <summary>
		/// Constructs a new WriteProgramHeapResponse instance from raw data
		/// </summary>
		/// <param name="dataBytes">The payload from a DUP response message</param>
        private WriteProgramHeapResponse(byte[] dataBytes)
        {
            // A null payload becomes an empty array, so Data is never null; only the private
            // constructor does this, and Parse already rejects null.
            Data = dataBytes ?? new byte[0];

            // An empty payload leaves Result at Unknown and FailCode at None's default of zero,
            // UnsupportedCommand, rather than None.
            if (Data.Length > 0)
            {
                Commands responseCommand;
                bool isError;
                
                DupMessaging.GetCommandAndError(Data[0], out responseCommand, out isError);

                if (isError)
                {
                    Result = WriteResult.Failed;
                    // Reading the second byte depends on Parse having checked for at least two
                    // bytes.
                    FailCode = (WriteFailCode) Data[1];

                    return;
                }

                // On success FailCode is left at zero, which is UnsupportedCommand, so read
                // FailCode only when Result is Failed.
                Result = WriteResult.Success;
            }           
        }

		/// <summary>
		/// Create a WriteProgramHeapResponse object from command response data, or throw an exception on error
		/// </summary>
		/// <param name="dataBytes">The payload from a DUP response message</param>
		/// <exception cref="System.ArgumentException">Thrown if the response data count isn't the expected number. Check the expected response size in DUP</exception>
		/// <exception cref="System.ArgumentNullException">Thrown if the response data is null</exception>
		/// <returns>WriteProgramHeapResponse message object</returns>
		public static WriteProgramHeapResponse Parse(byte[] dataBytes)
		{
			if (dataBytes == null)
				throw new ArgumentNullException("dataBytes", Properties.Resources.CantCreateAProgramIDResponseWithNoData);

			// At least two bytes are needed: the command byte and, on error, the fail-code byte.
			if (dataBytes.Length < 2)
				throw new ArgumentException(Properties.Resources.CantCreateAResponseTooFewBytes, "dataBytes");

            // The command decoded from the first byte is not kept, so callers can check it only by
            // decoding Data[0] themselves.
            return new WriteProgramHeapResponse(dataBytes);
		}

        /// <summary>
        /// Possible response from the WriteHeapValue DUP command. You should also check that the command in the response is the expected command as this command also returns the command value
        /// </summary>
        public enum WriteResult
        {
            /// <summary>
            /// Unknown is reported only when no payload was parsed.
            /// </summary>
            Unknown = 0,
            Success,
            Failed
        }

        /// <summary>
        /// The reason the command failed.
        /// </summary>
        public enum WriteFailCode
        {
            /// <summary>
            /// None is never assigned by this class; a failure always carries the raw byte as its
            /// code.
            /// </summary>
            None = -1,
            /// <summary>
            /// Values follow the fail-code byte in the reply; a byte above 2 casts to an unnamed
            /// value without error.
            /// </summary>
            UnsupportedCommand = 0,
            AccessBeyondHeapAttempted,
            InvalidBitSpecified
        };

	}
}
