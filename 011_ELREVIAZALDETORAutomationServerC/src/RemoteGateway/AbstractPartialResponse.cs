/*
 * Declares an abstract response type that adds no members to AbstractAnyResponse.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway
{
    public abstract class AbstractPartialResponse : AbstractAnyResponse
    {
    }
}
