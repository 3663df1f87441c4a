using System.ServiceModel;

namespace FenveZa.TestAutomation.Configuration
{
    /// <summary>
    /// The contract's full type name is what the override file must name to redirect this service.
    /// </summary>
    [ServiceContract]
    public interface IConfigurationManager : IServiceBase
    {
        /// <summary>
        /// Applies a configuration to the system
        /// </summary>
        /// <param name="configration">The configration.</param>
        /// <returns>If configuration application is successful, true; otherwise false.</returns>
        [OperationContract]
        bool ApplyConfiguration(string configration);
    }
}
