/*
 * Base type that AbstractRequestWithResponse demands for its TResponse; adds no members.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway
{
    public abstract class AbstractFinalResponse : AbstractAnyResponse
    {
    }
}
