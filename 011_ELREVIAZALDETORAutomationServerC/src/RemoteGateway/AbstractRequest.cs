/*
 * Base for requests. Each carries a request id, and its virtual hooks receive a reply, an error or
 * a cancellation; they do nothing unless overridden. The generic subclass binds a request to the
 * final response type it expects.
 */
using Microsoft.Extensions.Logging;
using System;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway
{
    public abstract class AbstractRequest : AbstractMessageWithId
    {
        protected AbstractRequest() { }    // model binding ctor
        protected AbstractRequest(RequestId requestId) => RequestId = requestId;

        internal virtual void HandleReply(AbstractAnyResponse message, ILogger logger) { }
        internal virtual void HandleError(Exception ex) { }
        internal virtual void HandleCancellation() { }
    }

    public abstract class AbstractRequestWithResponse<TResponse> : AbstractRequest
        where TResponse : AbstractFinalResponse
    {
        protected AbstractRequestWithResponse() { }    // model binding ctor
        protected AbstractRequestWithResponse(RequestId requestId) : base(requestId) { }
    }
}
