using System.Collections.Generic;
using System.ServiceModel;

namespace FenveZa.TestAutomation.Tests
{
    /// <summary>
    /// Describes the operations used by the service
    /// </summary>
    [ServiceContract]
    public interface ITestManager : IServiceBase
    {
        /// <summary>
        /// Checks whether a test run appears to be active
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        bool IsTestRunActive();

        /// <summary>
        /// Selects the requested suite and plan for testing.
        /// </summary>
        /// <param name="server">The server.</param>
        /// <param name="project">The project.</param>
        /// <param name="testPlan">The test plan.</param>
        /// <returns></returns>
        [OperationContract(Name = "StartTestRun")]
        bool StartTestRun(string server, string project, int testPlan);

        /// <summary>
        /// Starts a test run.
        /// </summary>
        /// <param name="server">The server.</param>
        /// <param name="project">The project.</param>
        /// <param name="testPlan">The test plan.</param>
        /// <param name="suite">The suite.</param>
        /// <returns></returns>
        [OperationContract(Name = "StartTestRunWithSuite")]
        bool StartTestRun(string server, string project, int testPlan, string suite);
        /// <summary>
        /// Ends the currently active test run
        /// </summary>
        /// <returns></returns>
        [OperationContract]
        bool EndTestRun();
        /// <summary>
        /// Clears any test session that may be active
        /// </summary>
        [OperationContract]
        void ClearActiveSession();
        /// <summary>
        /// Retrieve the list of configurations associated with a specific test case
        /// </summary>
        /// <param name="server">The server.</param>
        /// <param name="project">The project.</param>
        /// <param name="testPlan">The test plan id.</param>
        /// <param name="testCaseId">The test case id.</param>
        /// <returns>The list of configuration ids as an enumerable</returns>
        [OperationContract]
        IEnumerable<int> GetTestConfigurations(string server, string project, int testPlan, int testCaseId);

        /// <summary>
        /// Gets the configuration variables.
        /// </summary>
        /// <param name="server">The server.</param>
        /// <param name="project">The project.</param>
        /// <param name="configurationId">The configuration id.</param>
        /// <returns></returns>
        [OperationContract]
        IDictionary<string, string> GetConfigurationVariables(string server, string project, int configurationId);
    }
}
