/*
 * Gives TargetId/Type/Version without the wrapper that ToString adds; a null argument throws on
 * member access.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.Common
{
    public static class DeviceIdentificationExtensions
    {
        public static string ToSimpleString(this DeviceIdentification deviceId)
        {
            return $"{deviceId.TargetId}/{deviceId.Type}/{deviceId.Version}";
        }
    }
}
