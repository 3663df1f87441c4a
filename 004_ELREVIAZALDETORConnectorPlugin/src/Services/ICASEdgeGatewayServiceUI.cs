/*
 * UI hooks for opening and closing the edge gateway configuration view and reporting exceptions.
 */
namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
	public interface ICASEdgeGatewayServiceUI
	{
		void OpenConfigureEdgeGatewayView();
		void HandleException(System.Exception ex, string messagePrefix = null, string messageKey = null, params object[] arguments);
		void CloseConfigureEdgeGatewayView();
	}
}
