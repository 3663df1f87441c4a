/*
 * Read-only view of one notification: every property is get-only and is set once by the
 * constructor. Data is typed as object, so any payload can be attached, and serializers work from
 * its runtime type.
 */
using System;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Notifications
{
    public class NotificationModelBinding
    {
        public NotificationModelBinding(long id,
                                        NotificationType type,
                                        object data,
                                        DateTime timestamp,
                                        bool isRead)
        {
            Id = id;
            Type = type;
            Data = data;
            Timestamp = timestamp;
            IsRead = isRead;
        }

        public NotificationType Type { get; }

        public object Data { get; }

        public DateTime Timestamp { get; }

        public bool IsRead { get; }

        public long Id { get; }
    }
}
