/*
 * Generic ticket bindings specialised for commissioning: one stored form and one insert form, each
 * carrying a CommissioningTicketData payload with node, template PLC, installed PLC and feedback
 * values.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Tickets
{
    public class CommissioningTicketBinding : TicketBindingBase<CommissioningTicketData>
    {
    }

    public class AddCommissioningTicketBinding : TicketBindingBaseForInsert<CommissioningTicketData>
    {
    }

    public class CommissioningTicketData
    {
        public long CommunicationNodeID { set; get; }

        public long TemplatePLCID { set; get; }

        public long InstalledPLCID { set; get; }

        public string Feedback { set; get; }
    }
}
