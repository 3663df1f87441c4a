/*
 * Final response with nothing beyond the result code and error text.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway
{
    public class SimpleResponse : AbstractFinalResponse
    {
    }
}
