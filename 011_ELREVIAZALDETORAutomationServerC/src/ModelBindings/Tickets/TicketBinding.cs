/*
 * Builds the stored form of a ticket from its insert form. TicketBindingBase<T> extends the insert
 * binding with an ID and a relative URL, and ToTicketBinding copies the shared fields across.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Tickets
{
    using System.ComponentModel.DataAnnotations;
    using ELREVIA.ZALDETOR.AutomationServerCommon.Enums;
    using Newtonsoft.Json;

    public static class TicketBindingBaseForInsertExtensions
    {
        /// <summary>
        /// All three type arguments must be given explicitly, because TRetval appears only in the
        /// return type and T only in constraints, so neither can be inferred.
        /// </summary>
        public static TRetval ToTicketBinding<TRetval, TInsert, T>(this TInsert @this)
                where TRetval : TicketBindingBase<T>, new()
                where TInsert : TicketBindingBaseForInsert<T>
                where T : class
        {

            TRetval ret = new TRetval();

            // ID is always set to 0 and never taken from the source. TicketRelativeUrl is not
            // assigned, so it keeps whatever TRetval's constructor gives it.
            ret.ID = 0;
            ret.CreatedAt = @this.CreatedAt;
            ret.CreatedByEmail = @this.CreatedByEmail;
            // T is a reference type, so the new binding and the source share the same payload
            // object, and changes through one are seen through the other.
            ret.Data = @this.Data;
            ret.Description = @this.Description;
            ret.State = @this.State;
            ret.TicketType = @this.TicketType;
            ret.Title = @this.Title;
            ret.UpdatedAt = @this.UpdatedAt;
            ret.ValidFrom = @this.ValidFrom;
            ret.ValidUntil = @this.ValidUntil;
            ret.Worker = @this.Worker;
            ret.WorkerID = @this.WorkerID;

            return ret;
        }
    }

    /// <summary>
    /// Adds ID and TicketRelativeUrl to the insert fields, so a stored ticket is an insert ticket
    /// plus identity.
    /// </summary>
    public class TicketBindingBase<T> : TicketBindingBaseForInsert<T>
            where T : class
    {
        public long ID { get; set; }

        public string TicketRelativeUrl { get; set; }
    }
}
