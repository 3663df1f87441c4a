/*
 * Severity of a schedule log entry, numbered from 0: information, success, error.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.Enums
{
    public enum ScheduleLogType
    {
        Information = 0,
        Success,
        Error
    }
}
