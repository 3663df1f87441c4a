using System.ServiceModel;
using FenveZa.TestAutomation.Tests;

namespace FenveZa.TestAutomation.Results
{
    /// <summary>
    /// Interface for managing test results
    /// </summary>
    [ServiceContract]
    public interface ITestResultManager : IServiceBase
    {

        /// <summary>
        /// Starts a test case and log entries will then be associated with the identified test case.
        /// </summary>
        /// <param name="testcaseId">The test case id.</param>
        /// <returns>If a test case is successfully started, true; otherwise false.</returns>
        [OperationContract(Name = "StartTestCase")]
        bool StartTestCase(int testcaseId);
        /// <summary>
        /// Starts the test case with configuration.
        /// </summary>
        /// <param name="testcaseId">The testcase id.</param>
        /// <param name="configuration">The configuration.</param>
        /// <returns>If a test case is successfully started, true; otherwise false.</returns>
        [OperationContract(Name = "StartTestCaseWithConfiguration")]
        bool StartTestCase(int testcaseId, int configuration);
        /// <summary>
        /// Writes a log entry for the current test case.
        /// </summary>
        /// <param name="comment">The comment.</param>
        /// <returns>If the log entry is successful, true; otherwise false.</returns>
        [OperationContract]
        bool Log(string comment);
        /// <summary>
        /// Adds an attachment to the current test case.
        /// </summary>
        /// <param name="attachment">The attachment.</param>
        /// <returns>If the attachment is added successfully, true; otherwise false.</returns>
        [OperationContract]
        bool AddAttachment(string attachment);
        /// <summary>
        /// Ends the currently active test case.
        /// </summary>
        /// <param name="outcome">The outcome.</param>
        /// <returns></returns>
        [OperationContract]
        bool EndTestCase(TestOutcome outcome);
        /// <summary>
        /// Updates the currently active test run with additional test results
        /// </summary>
        /// <param name="path">The path to the resultfile.</param>
        /// <returns></returns>
        [OperationContract]
        bool BulkUpdate(string path);
    }
}
