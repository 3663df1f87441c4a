/*
 * Requests to start or close a debug session for the PLC given by PlcId. Each expects a
 * SimpleResponse, whose result code and error text report the outcome.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.RemoteGateway
{
    // infix "Debug" disambiguates from existing types; the file is in a separate directory; and https://github.com/dotnet/aspnetcore/issues/13773
    public class TriggerDebugSessionRequest : AbstractRequestWithResponse<SimpleResponse>, IDebugSessionMessage
    {
        public long PlcId { get; set; }
    }

    // infix "Debug" disambiguates from existing types; the file is in a separate directory; and https://github.com/dotnet/aspnetcore/issues/13773
    public class CloseDebugSessionRequest : AbstractRequestWithResponse<SimpleResponse>, IDebugSessionMessage
    {
        public long PlcId { get; set; }
    }
}
