/*
 * Exposes the edge gateway configuration view to the host as a view factory, taking its caption,
 * description and icon from resources.
 */
using System.Drawing;
using ELREVIA.ZALDETOR.Connector.Plugin.Properties;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Views;

namespace ELREVIA.ZALDETOR.Connector.Plugin.UI
{
    [TypeGuid("{66E19A2D-D58E-41FA-BA2E-26C7FE4A9141}")]
    public class ConfigureEdgeGatewayViewFactory : IViewFactory
    {
        public IView Create()
        {
            // Each call builds a new control around a model from the edge gateway service.
            return new ConfigureEdgeGatewayControl(APEnvironment.EdgeGatewayService.CreateConfigurationModel());
        }

        public string Name => Resources.ConfigureEdgeGatewayViewCaption;

        public string Description => Resources.ConfigureEdgeGatewayViewDescription;

        public Icon SmallIcon => Resources.EdgeConnectIcon;

        /// <summary>
        /// One icon serves both sizes.
        /// </summary>
        public Icon LargeIcon => SmallIcon;
    }
}
