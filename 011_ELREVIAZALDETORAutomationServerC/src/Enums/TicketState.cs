/*
 * Ticket lifecycle states; Unknown is 0 and the rest count up in declared order.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.Enums
{
    public enum TicketState
    {
        Unknown = 0,
        Creating,
        Active,
        Rejected,
        RequestFeedback,
        Complete,
        Archived
    };
}
