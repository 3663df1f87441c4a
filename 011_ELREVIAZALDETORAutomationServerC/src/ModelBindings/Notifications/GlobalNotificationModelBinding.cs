/*
 * Carries a notification id and a dictionary of texts keyed by string. The constructor stores the
 * dictionary reference it is given, and both properties stay settable.
 */
using System;
using System.Collections.Generic;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Notifications
{
    public class GlobalNotificationModelBinding
    {
        public GlobalNotificationModelBinding(Guid notificationId,
                                              IDictionary<string, string> texts)
        {
            NotificationId = notificationId;
            Texts = texts;
        }

        public Guid NotificationId { get; set; }
        public IDictionary<string, string> Texts { get; set; }
    }
}
