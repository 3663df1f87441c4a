/*
 * Adapts a task-based request send to the IAsyncResult pattern.
 */
using System;
using ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway;
using _3S.ElreVia.Core.Online.GwClient;
using _3S.ElreVia.Core.Online;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;

namespace ELREVIA.ZALDETOR.Connector.Plugin.RemoteGateway
{
    class SendRequestAsyncResult : AbstractAsyncResult<ArraySegment<byte>>
    {
        public SendRequestAsyncResult(AsyncGatewayChannel channel, AsyncCallback asyncCallback, object state, ArraySegment<byte> payload, bool forcePrimaryThread)
            : base(asyncCallback, state, forcePrimaryThread)
        {
            // The send starts as soon as the object is constructed; the base class receives the
            // task together with the callback, state and thread flag.
            RegisterOriginalTask(channel.SendRequestAsync(payload));
        }
    }
}
