/*
 * Common base for name service requests, generic over their final response.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway
{
    public abstract class NameServiceRequest<TResponse> : AbstractRequestWithResponse<TResponse>
        where TResponse : AbstractFinalResponse
    {
    }
}
