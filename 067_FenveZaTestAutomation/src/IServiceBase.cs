using System.ServiceModel;
namespace FenveZa.TestAutomation
{
    /// <summary>
    /// Interface for services
    /// </summary>
    [ServiceContract]
    public interface IServiceBase
    {
        /// <summary>
        /// Checks the service for its existence
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        bool Ping();
    }
}
