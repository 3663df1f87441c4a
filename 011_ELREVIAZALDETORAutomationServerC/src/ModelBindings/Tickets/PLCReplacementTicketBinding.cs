/*
 * Ticket bindings for replacing a PLC: the stored and insert forms both carry old and new
 * installed PLC ids plus feedback.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Tickets
{
    public class PLCReplacementTicketData
    {
        public long OldInstalledPLCID { set; get; }

        public long NewInstalledPLCID { set; get; }

        public string Feedback { set; get; }
    }

    public class PLCReplacementTicketBinding : TicketBindingBase<PLCReplacementTicketData>
    {
    }

    public class PLCReplacementTicketBindingForInsert : TicketBindingBaseForInsert<PLCReplacementTicketData>
    {
    }
}
