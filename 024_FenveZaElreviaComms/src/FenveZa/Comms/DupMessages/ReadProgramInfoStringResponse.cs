using FenveZa.ElreVia.Comms.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
namespace FenveZa.Comms.DupMessages
{
    /// <summary>
    /// This class represents the entire response PDU that is received when sending
    /// a Read Program Information String command
    /// </summary>
    public class ReadProgramInfoStringResponse
    {
        /// <summary>
        /// Parse rejects any response whose command ID differs from this value, so a reply to
        /// another command is never read as a program info string.
        /// </summary>
        private const Commands Command = Commands.ReadProgramInformationString;

        public string String { get; private set; }

        /// <summary>
        /// Enumerates the different types of result we can expect when we read
        /// information from the device's program
        /// </summary>
        public enum ReadResult
        {
            Success,
            StringNotFound,
            StringTooLong,
        }
        public ReadResult Result { get; private set; }

        private ReadProgramInfoStringResponse(
            ReadResult result, string str)
        {
            this.Result = result;
            this.String = str;
        }

        #region Constants

        /// <summary>
        /// One byte for the command ID plus one byte that holds either the string length or the
        /// error value, so an empty string still needs two bytes.
        /// </summary>
        private const Int32 MinimumResponseLength = 2; // 2 bytes

        // A dictionary that defines at which index each piece of data is held
        private static readonly Dictionary<Contents, Int32> DataOffsets = new Dictionary<Contents, Int32>
            {
                { Contents.CommandId, 0 },
                { Contents.StringLength, 1 },
                { Contents.ErrorValue, 1 },
                { Contents.StringConents, 2 },
            };

        /// <summary>
        /// Enumerates the meaning of each byte in the received PDU
        /// </summary>
        enum Contents
        {
            CommandId,
            StringLength,
            StringConents,
            ErrorValue,
        }
        #endregion
        #region Parsing PDU data

        /// <summary>
        /// Parses the raw DUP response data into a new <see cref="ReadProgramInfoStringResponse"/>.
        /// </summary>
        public static ReadProgramInfoStringResponse Parse(Byte[] bytes)
        {
            if (bytes == null)
                throw new ArgumentNullException("bytes",
                    "Can't create a Read Program Info String Response with no data");
            if (bytes.Length < MinimumResponseLength)
                throw new ArgumentException(FenveZa.ElreVia.Comms.Properties.Resources.CantCreateAResponseTooFewBytes, "bytes");

            Commands command;
            Boolean isError;

            DupMessaging.GetCommandAndError(bytes[DataOffsets[Contents.CommandId]],
                out command, out isError);

            // Check that the response is for the correct command
            if (command != Command)
                throw new InvalidDataException(string.Format("Command ID {0} doesn't "
                    + "match expected value for Read Program Info String Response",
                    bytes[DataOffsets[Contents.CommandId]]));
            // Error replies are only two bytes long, so they must be handled before the length
            // check below, which would otherwise reject them.
            if (isError == true)
            {
                switch (bytes[DataOffsets[Contents.ErrorValue]])
                {
                    // Only codes 1 and 2 become results; code 0 and unknown codes throw instead of
                    // returning an empty string.
                    case 0:
                        throw new InvalidDataException("Couldn't parse PDU data due to unsupported command");
                    case 1:
                        return new ReadProgramInfoStringResponse(
                            ReadResult.StringNotFound, string.Empty);
                    case 2:
                        return new ReadProgramInfoStringResponse(
                            ReadResult.StringTooLong, string.Empty);
                    default:
                        throw new InvalidDataException(
                            "Unknown error detected in Read Program Info String response");
                }
            }
            if (bytes.Length < MinimumResponseLength)
                throw new ArgumentException(FenveZa.ElreVia.Comms.Properties.Resources.CantCreateAResponseTooFewBytes, "bytes");

            // The length is a single byte, so a string is at most 255 bytes long.
            Int32 string_length = bytes[DataOffsets[Contents.StringLength]];
            // The PDU must hold exactly the header plus the string bytes. For example, a length of
            // 5 needs 7 bytes, and both trailing and missing bytes are rejected.
            if (bytes.Length - string_length - MinimumResponseLength != 0)
                throw new InvalidDataException("PDU length is incorrect for Read Program Info String response");
            string scriptInfo = string.Empty;
            // A zero length leaves the string empty rather than calling the decoder.
            if (string_length > 0)
            {
                // The length counts bytes, not characters, so a multi-byte UTF-8 string decodes to
                // fewer characters than string_length.
                scriptInfo = new UTF8Encoding().GetString(bytes, DataOffsets[Contents.StringConents], string_length);
            }
            return new ReadProgramInfoStringResponse(ReadResult.Success, scriptInfo);
        }
        #endregion
    }
}
