using System;
using System.ServiceModel;

namespace FenveZa.TestAutomation
{
    /// <summary>
    /// Simplifies use of the service channel factory for certain circumstances
    /// </summary>
    /// <remarks>This is used by the public APIs to use the test support services.</remarks>
    internal class ServiceHelper
    {
        #region Constants
        /// <summary>
        /// Default timeout for service operations in minutes
        /// </summary>
        private const int TimeoutMinutes = 30;
        /// <summary>
        /// The default timeout for the service operations
        /// </summary>
        private static readonly TimeSpan DefaultTimeout = TimeSpan.FromMinutes(TimeoutMinutes);
        #endregion

        #region Methods
        /// <summary>
        /// Attempts to select the service.
        /// </summary>
        /// <typeparam name="TService">The type of the service.</typeparam>
        /// <param name="endpoint">The endpoint.</param>
        /// <returns>The service channel</returns>
        internal static TService GetService<TService>(string endpoint) where TService : IServiceBase
        {
            // Every failure, including a missing or unresponsive service, is logged and turned
            // into a null result, so callers fall back to console notices instead of throwing.
            try
            {
	            // With no override entry for this contract, a local named pipe is used; otherwise
	            // TCP to the named computer with security turned off.
	            ServiceInfo.ServiceInfo serviceOverride = ServiceInfo.ServiceInfoHelper.GetServiceOverrideInfo<TService>();

	            ChannelFactory<TService> factory = (serviceOverride == null)
                    ? new ChannelFactory<TService>(new NetNamedPipeBinding
                    {
						TransferMode = TransferMode.Buffered,
                        CloseTimeout = DefaultTimeout,
                        OpenTimeout = DefaultTimeout,
                        ReceiveTimeout = DefaultTimeout,
                        SendTimeout = DefaultTimeout,
                    },
	                    new EndpointAddress(string.Format("net.pipe://localhost/TestAutomation/{0}", endpoint)))

					: new ChannelFactory<TService>(new NetTcpBinding
					{
						TransferMode = TransferMode.Buffered,
						Security = new NetTcpSecurity { Mode = SecurityMode.None },
						CloseTimeout = DefaultTimeout,
						OpenTimeout = DefaultTimeout,
						ReceiveTimeout = DefaultTimeout,
						SendTimeout = DefaultTimeout,
					  },
						new EndpointAddress(string.Format("net.tcp://{0}/TestAutomation/{1}", serviceOverride.ComputerName, endpoint)));

                // Each call builds a new factory and channel; callers are expected to close the
                // channel they receive.
                TService service = factory.CreateChannel();

                IContextChannel channel = service as IContextChannel;
                if (channel != null)
                {
                    // Applies the same 30 minute limit to each operation as the binding timeouts,
                    // so a long bulk upload is not cut short at the default limit.
                    channel.OperationTimeout = TimeSpan.FromMinutes(TimeoutMinutes);
                    channel.Open();
                }

                // A channel that opens but whose Ping returns false is treated the same as an
                // unreachable service.
                if ((service != null) && (service.Ping()))
                {
                    return service;
                }
            }
            catch (Exception ex)
            {
                // Only the message and one level of inner exception are logged; deeper causes are
                // dropped.
                ConsoleHelper.Log(ex.Message);

                if (ex.InnerException != null)
                {
                    ConsoleHelper.Log("INNER : {0}", ex.InnerException.Message);
                }

                return default(TService);
            }

            return default(TService);
        }
        #endregion
    }
}
