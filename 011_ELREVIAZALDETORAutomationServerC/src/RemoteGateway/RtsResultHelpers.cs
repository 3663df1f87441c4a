/*
 * Extension telling whether an RtsResult has any ERR_OEM_START bit set.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway
{
    public static class RtsResultHelpers
    {
        public static bool IsOEMErrorCode(this RtsResult code) => (code & RtsResult.ERR_OEM_START) != 0;
    }
}
