using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.Online.GwClient;

namespace ELREVIA.ZALDETOR.Connector.Plugin.RemoteGateway
{
    /// <summary>
    /// Provides the gateway drivers and creates gateway connections
    /// </summary>
    [TypeGuid("{AD9D5DC2-9F85-42D9-AA4D-7D0D71C68A5E}")]
    public class ZaldetorGatewayClient : IGatewayClient
    {
        public IGatewayDriver[] GetGatewayDrivers()
        {
            // The single driver instance is shared through a lazy holder, so each call returns the
            // same object.
            return new IGatewayDriver[] { ZaldetorGatewayDriver.LazyInstance.Value };
        }

        /// <summary>
        /// Only the ZALDETOR driver is supported; a null driver or any other driver type throws instead
        /// of returning no connection.
        /// </summary>
        public IGatewayConnection CreateConnection(IGatewayDriver driver, IGatewayParams parameters)
        {
            if (driver == null)
                throw new System.ArgumentNullException("driver");

            if (driver is ZaldetorGatewayDriver)
                return new ZaldetorGatewayConnection(parameters);

            throw new System.ArgumentException(string.Format("Invalid gateway driver {0} ({1}",
                driver.Name, driver.DriverGuid), "driver");
        }
    }
}
