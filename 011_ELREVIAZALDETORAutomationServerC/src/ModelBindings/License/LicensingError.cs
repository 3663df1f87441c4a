/*
 * Licensing failure reasons; Unknown is 0 and the others follow in declared order.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.License
{
    public enum LicensingError
    {
        Unknown = 0,
        OnlineManagerError,
        PlcNotFound,
        PlcNotConnected,
        LicenseServerError,
        PlcOperationNotPermitted
    }
}
