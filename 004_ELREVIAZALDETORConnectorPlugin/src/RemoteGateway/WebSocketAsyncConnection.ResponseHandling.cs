/*
 * Routes each response that arrives for a pending request. Handle sends a partial response to
 * HandlePartial, which throws in the base handler and passes a matching notification on in the
 * two-parameter handler. A final response stops the request's timeout timer and completes its task
 * with the reply, or with an exception when the type does not match.
 */
using ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway;
using ELREVIA.ZALDETOR.Connector.Plugin.Services;

namespace ELREVIA.ZALDETOR.Connector.Plugin.RemoteGateway
{
    public partial class WebSocketAsyncConnection
    {
        private partial class Handler<TReply>
        {
            /// <summary>
            /// Completes the request with its final response. A partial response goes to the
            /// notification handler of the request, if it has one; the request stays open.
            /// </summary>
            internal override void Handle(AbstractAnyResponse response)
            {
                // The partial check comes first so a partial response never stops the timer or
                // completes the task.
                if (response is AbstractPartialResponse partial)
                {
                    HandlePartial(partial);
                    return;
                }
                // The timer is stopped for every final response, whether its type matches or not.
                TimeoutTimer.Dispose();
                // The Try methods leave a task that is already complete, for example by timeout,
                // unchanged.
                if (response is TReply reply)
                    TCS.TrySetResult(reply);
                else
                    TCS.TrySetException(new ZALDETORException($"Unexpected response {response.GetType().Name} to {RequestToSend.GetType().Name}."));
            }

            protected virtual void HandlePartial(AbstractPartialResponse partial)
            {
                // This exception goes to Handle's caller rather than into the task, which stays
                // pending.
                throw new ZALDETORException($"Unexpected partial response {partial.GetType().Name} to {RequestToSend.GetType().Name}.");
            }
        }

        private partial class Handler<TReply, TNotification>
        {
            protected override void HandlePartial(AbstractPartialResponse partial)
            {
                // A partial response of any other type falls back to the base method and throws.
                if (partial is TNotification notification)
                    HandleNotification(notification);
                else
                    base.HandlePartial(partial);
            }
        }
    }
}
