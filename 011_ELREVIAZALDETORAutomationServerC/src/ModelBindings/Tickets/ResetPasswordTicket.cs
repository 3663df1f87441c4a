/*
 * Ticket bindings for password resets, whose payload holds user identity fields and feedback under
 * explicit JSON names.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Tickets
{
    using Newtonsoft.Json;

    public class ResetPasswordTicketBinding : TicketBindingBase<ResetPasswordTicketData>
    {
    }

    public class ResetPasswordTicketBindingForInsert : TicketBindingBaseForInsert<ResetPasswordTicketData>
    {
    }

    public class ResetPasswordTicketData
    {
        /// <summary>
        /// The explicit JsonProperty names make Json.NET read and write these exact keys, for
        /// example "eMail" for EMail and "userID" for UserID.
        /// </summary>
        [JsonProperty("feedback")]
        public string Feedback { set; get; }

        [JsonProperty("userName")]
        public string UserName { set; get; }

        [JsonProperty("userID")]
        public string UserID { set; get; }

        [JsonProperty("eMail")]
        public string EMail { set; get; }

        [JsonProperty("displayName")]
        public string DisplayName { set; get; }
    }
}
