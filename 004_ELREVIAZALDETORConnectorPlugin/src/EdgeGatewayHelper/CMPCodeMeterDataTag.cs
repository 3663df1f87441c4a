/*
 * Numeric tag identifiers for CodeMeter command data; values repeat across groups, so a number
 * alone does not identify its tag.
 */
namespace ELREVIA.ZALDETOR.Connector.Plugin.EdgeGatewayHelper
{
    /** Also see CmDongleCall.h file of CodeMeter library */

    internal abstract class CMPCodeMeterDataTag
    {
        public const ushort TAG_DONGLE_HANDLE = 0x0001;
        public const ushort TAG_NUMBER_OF_FIRMCODES = 0x0002;
        public const ushort TAG_FIRMCODE = 0x0003;

        public const ushort TAG_FILE_NAME = 0x0001;

        public const ushort TAG_DONGLE_HANDLE_ACTIVATE = 0x0002;
    }
}
