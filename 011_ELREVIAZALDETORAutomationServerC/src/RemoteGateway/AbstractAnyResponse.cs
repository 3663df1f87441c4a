/*
 * Base for every reply to a request. It holds a result code and optional error text, and reports
 * ERR_FAILED whenever error text is present, even if the stored code says OK.
 */
using Newtonsoft.Json;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway
{
    public abstract class AbstractAnyResponse : AbstractMessageWithId
    {
        private RtsResult _rtsResult;

        public RtsResult RtsResult
        {
            // Example: stored OK with ErrorMessage "timeout" reads back as ERR_FAILED, and
            // HasError is then true.
            get => _rtsResult == RtsResult.OK && !string.IsNullOrWhiteSpace(ErrorMessage)
                ? RtsResult.ERR_FAILED
                : _rtsResult;
            set => _rtsResult = value;
        }

        public string? ErrorMessage { get; set; }

        [JsonIgnore]    // transient
        internal bool HasError => RtsResult != RtsResult.OK;

        public void SetError(string message, RtsResult rtsResult = RtsResult.ERR_FAILED)
        {
            _rtsResult = rtsResult;
            ErrorMessage = message;
        }
    }
}
