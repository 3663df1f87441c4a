/*
 * Handshake request with no fields, answered by a SimpleResponse.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway
{
    public class HandshakeRequest : AbstractRequestWithResponse<SimpleResponse>
    {
    }
}
