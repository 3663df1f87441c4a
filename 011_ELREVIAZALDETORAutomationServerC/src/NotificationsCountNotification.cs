/*
 * Carries one integer count, set by the constructor and changeable later through the public
 * setter.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon
{
    public class NotificationsCountNotification
    {
        public int Count { get; set; }

        public NotificationsCountNotification(int count)
        {
            Count = count;
        }
    }
}
