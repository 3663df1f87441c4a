/*
 * Application run states 0 to 2, with Unknown set apart at 255.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.Enums
{
    public enum ApplicationStatus
    {
        Runnning = 0,
        Stop = 1,
        StopOnBp = 2,
        Unknown = 255
    }
}
