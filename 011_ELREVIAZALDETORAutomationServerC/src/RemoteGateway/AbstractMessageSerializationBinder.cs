/*
 * Holds the shared JSON settings for gateway messages, built once from a binder tied to
 * AbstractGatewayMessage and used by GatewayFrameSocket.
 */
using ELREVIA.ZALDETOR.AutomationServerCommon.Utils;
using Newtonsoft.Json;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway
{
    public class AbstractMessageSerializationBinder : AbstractJsonSerializationBinder<AbstractGatewayMessage>
    {
        public static readonly JsonSerializerSettings Settings = CreateSettings(new AbstractMessageSerializationBinder());
    }
}
