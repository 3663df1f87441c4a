/*
 * Gateway client that offers a single driver and opens connections on it. CreateConnection runs
 * the one-time Initialize on first use, which only records that initialization happened. It then
 * returns a new GatewayConnection for the given driver and parameters.
 */
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.Online.GwClient;

namespace FenveZa.ElreVia.Comms.Gateway
{
    [TypeGuid("{E4CC2BCD-CCDF-4eaf-A3C3-33730CADDE34}")]
    public class GatewayClient : IGatewayClient
    {
        private bool _bInitialized;

        #region IGatewayClient interface

        public IGatewayDriver[] GetGatewayDrivers()
        {
            // Each call builds a fresh one-element array holding a new GatewayDriver.
            IGatewayDriver[] arDrivers = new IGatewayDriver[1];
            arDrivers[0] = new GatewayDriver();
            return arDrivers;
        }

        public IGatewayConnection CreateConnection(IGatewayDriver driver, IGatewayParams parameter)
        {
            if (!this._bInitialized)
                this.Initialize();

            return new GatewayConnection(driver, parameter);
        }

        #endregion

        #region Main Init

        private void Initialize()
        {            
            this._bInitialized = true;
        }       

        #endregion
    }
}
