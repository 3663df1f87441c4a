using _3S.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>A notification action of an alarm class: what is done on which state transitions, unless deactivated.</summary>
    public interface IAlarmNotificationAction
    {
        IAlarmNotifiable Executable { get; set; }

        /// <summary>An expression; while it is TRUE the action is not carried out.</summary>
        string Deactivation { get; set; }

        AlarmStateGraph StateGraph { get; }

        IMessage Replace(AlarmNotificationActionProperty property, EditorPosition position, short nPositionOffset, int nLength, string stReplacement);
    }
}
