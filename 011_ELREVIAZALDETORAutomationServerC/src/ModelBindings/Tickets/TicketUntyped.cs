/*
 * Ticket bindings whose payload is a raw Json.NET JObject, used where no typed data class is
 * applied.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Tickets
{
    using Newtonsoft.Json.Linq;

    public class TicketBindingUntyped : TicketBindingBase<JObject>
    {
    }

    public class TicketBindingUntypedForInsert : TicketBindingBaseForInsert<JObject>
    {
    }
}
