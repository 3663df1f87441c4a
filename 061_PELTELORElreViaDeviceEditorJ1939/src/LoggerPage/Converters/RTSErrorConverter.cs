/*
 * Maps numeric RTS error code text from the logger to an ErrorCodes message.
 */
namespace PELTELOR.ElreVia.DeviceEditorJ1939.LoggerPage.Converters
{
    internal static class RTSErrorConverter
    {
        public static string Convert(string stText)
        {
            // There is no catch here, so non-numeric text throws to the caller.
            uint uiError = uint.Parse(stText);
            if (uiError == 1) stText = ErrorCodes.UnknownError;
            else if (uiError == 2) stText = ErrorCodes.WrongParameter;
            else if (uiError == 4) stText = ErrorCodes.InvalidVersion;
            else if (uiError == 5) stText = ErrorCodes.Timeout;
            else if (uiError == 6 || uiError == 17) stText = ErrorCodes.NoMemory;
            else stText = ErrorCodes.UnknownError;
            return stText;
        }
    }
}
