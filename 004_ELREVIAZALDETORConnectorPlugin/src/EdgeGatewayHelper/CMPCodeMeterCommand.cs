namespace ELREVIA.ZALDETOR.Connector.Plugin.EdgeGatewayHelper
{
    /** Also see CmDongleCall.h file of CodeMeter library */

    internal abstract class CMPCodeMeterCommand
    {
        /* Read list of available CodeMeter containers.
         */
        public const ushort SRV_READ_LIST_OF_DONGLES = 0x0001;

        /* Read license for container
         * Returns license state and license data 
         */
        public const ushort SRV_READ_LICENSE_PER_DONGLE = 2;

        /* Call CreateContext write creation code to an output file */
        public const ushort SRV_READ_CREATE_CONTEXT_FILE = 3;

        /* Call ActivateContext and write response file for vendor */
        public const ushort SRV_READ_ACTIVATE_UPDATED_CONTEXT_FILE = 4;
    }
}
