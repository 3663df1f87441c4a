/*
 * Notification categories; Unknown is 0 and the rest number upward by position.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Notifications
{
    public enum NotificationType
    {
        Unknown = 0,
        PLC,
        CommunicationNode,
        EMailChanged,
        VisuUserConfiguredButNotUsed,
        ScheduleError,
    }
}
