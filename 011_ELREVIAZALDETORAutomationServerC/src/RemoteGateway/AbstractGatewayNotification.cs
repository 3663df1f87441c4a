/*
 * Base for gateway messages that, unlike requests and responses, carry no request id.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway
{
    public abstract class AbstractGatewayNotification : AbstractGatewayMessage
    {
    }
}
