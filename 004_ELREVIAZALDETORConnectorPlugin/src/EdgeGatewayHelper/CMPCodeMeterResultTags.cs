/*
 * Numeric tag identifiers for CodeMeter command results, grouped by kind of result; numbering
 * restarts at 0x0001 in each group, so equal numbers carry different meanings.
 */
namespace ELREVIA.ZALDETOR.Connector.Plugin.EdgeGatewayHelper
{
    /** Also see CmDongleCall.h file of CodeMeter library */

    internal abstract class CMPCodeMeterResultTags
    {
        public const ushort TAG_NUMBER_OF_LICENSES = 0x0001;
        public const ushort TAG_NUMBER_OF_DONGLES = 0x0001;

        /// <summary>
        /// The per-container tags 0x0001 and 0x0002 are the two counted by MAX_TAGS_DONGLE.
        /// </summary>
        public const ushort TAG_DONGLE_HANDLE = 0x0001;
        public const ushort TAG_DONGLE_INFO_STRING = 0x0002;

        /// <summary>
        /// The per-license tags run from 0x0001 to 0x0008, which gives the eight counted by
        /// MAX_TAGS_LICENSE.
        /// </summary>
        public const ushort TAG_LICENSE_NAME = 0x0001;
        public const ushort TAG_LICENSE_COMPANY = 0x0002;
        public const ushort TAG_LICENSE_FIRMCODE = 0x0003;
        public const ushort TAG_LICENSE_PRODUCTCODE = 0x0004;
        public const ushort TAG_LICENSE_FEATUREMAP = 0x0005;
        public const ushort TAG_LICENSE_STATE = 0x0006;
        public const ushort TAG_LICENSE_ACTIVATION_URL = 0x0007;
        public const ushort TAG_LICENSE_DESCRIPTION = 0x0008;

        public const ushort TAG_CONTEXT_FILE_NAME = 0x0001;

        /// <summary>
        /// Tags for the error codes and error text of an update result.
        /// </summary>
        public const ushort TAG_UPDATE_RTS_ERRORCODE = 0x0001;
        public const ushort TAG_UPDATE_CM_ERRORCODE = 0x0002;
        public const ushort TAG_UPDATE_CM_ERRORTEXT = 0x0003;

        public const ushort MAX_TAGS_LICENSE = 8; // maximum tags per license excluding complex tag
        public const ushort MAX_TAGS_DONGLE = 2; // maximum tags per container excluding complex tag
    }
}
