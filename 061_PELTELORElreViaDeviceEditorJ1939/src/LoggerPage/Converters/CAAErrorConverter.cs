/*
 * Maps a numeric error identifier, given as decimal text, to a message from ErrorCodes through a
 * chain of exact comparisons. Two pairs share a message: 10204 and 30103 both give NoMemory, and
 * 10209 and 10249 both give InvalidHandle. Every other value gives UnknownError.
 */
namespace PELTELOR.ElreVia.DeviceEditorJ1939.LoggerPage.Converters
{
    static class CAAErrorConverter
    {
        public static string Convert(string stText)
        {
            // uint.Parse throws on null, non-numeric, negative or oversized text, and nothing here
            // catches it, so the caller gets the exception instead of UnknownError.
            uint errorID = uint.Parse(stText);

            if (errorID == 10202u)
                stText = ErrorCodes.No29bit;
            else if (errorID == 10203u)
                stText = ErrorCodes.InvalidBaudrate;
            else if (errorID == 10204u || errorID == 30103u)
                stText = ErrorCodes.NoMemory;
            else if (errorID == 10205u)
                stText = ErrorCodes.InvalidNetId;
            else if (errorID == 10206u)
                stText = ErrorCodes.InvalidPriority;
            else if (errorID == 10207u)
                stText = ErrorCodes.InvalidDriverHandle;
            else if (errorID == 10208u)
                stText = ErrorCodes.InvalidMessageHandle;
            else if (errorID == 10209u || errorID == 10249u)
                stText = ErrorCodes.InvalidHandle;
            else if (errorID == 10210u)
                stText = ErrorCodes.NoDriver;
            else if (errorID == 10211u)
                stText = ErrorCodes.SendingError;
            else if (errorID == 10212u)
                stText = ErrorCodes.NoSyncService;
            else if (errorID == 10213u)
                stText = ErrorCodes.NoSyncProducer;
            else if (errorID == 10214u)
                stText = ErrorCodes.NoSyncConsumer;
            else if (errorID == 10215u)
                stText = ErrorCodes.NoSyncEvent;
            else if (errorID == 10216u)
                stText = ErrorCodes.NoSyncWindow;
            else if (errorID == 10217u)
                stText = ErrorCodes.NoSyncForewarnTime;
            else if (errorID == 10224u)
                stText = ErrorCodes.WrongParameter;
            else
                stText = ErrorCodes.UnknownError;

            // The parameter is reused as the result, so the input text itself is never returned;
            // for example "10224" comes back as WrongParameter.
            return stText;
        }
    }

}
