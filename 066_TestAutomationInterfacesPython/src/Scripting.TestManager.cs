using System.Collections.Generic;
using System.Linq;
using FenveZa.TestAutomation.Tests;

namespace TestAutomationInterfaces.Python
{
    /// <summary>
    /// Test For Scripting manager
    /// </summary>
    public interface IScriptTestManager
    {
        /// <summary>
        ///     Clears any test session that may be active.
        /// </summary>
        void ClearActiveSession();
        /// <summary>
        ///     Ends the active test run.
        /// </summary>
        bool EndTestRun();
        /// <summary>
        ///     Checks whether a test run is active.
        /// </summary>
        bool IsTestRunActive();
        /// <summary>
        ///     Starts a test run of the given test plan on the given server's given project.
        /// </summary>
        bool StartTestRun(string server, string project, int testPlan);
        /// <summary>
        ///     Starts a test run of the given suite of the given test plan on the given server's given project.
        /// </summary>
        bool StartTestRun(string server, string project, int testPlan, string suite);
        /// <summary>
        ///     Get a list of the TFS Test Configurations assigned to the test case from the test case off of the given test plan
        ///     on the given server's given project.
        /// </summary>
        IEnumerable<int> GetTestConfigurations(string server, string project, int testPlan, int testCaseId);
        /// <summary>
        ///     Get a dictionary of the TFS Test Configuration variables assigned to the test configuration with the given id on
        ///     the given server's given project.
        /// </summary>
        IDictionary<string, string> GetConfigurationVariables(string server, string project, int configurationId);
    }

    /// <summary>
    /// Test result manager for scripting.
    /// </summary>
    public interface IScriptTestResultManager
    {
        /// <summary>
        /// Adds an attachment to the log.
        /// </summary>
        void AddAttachment(string attachment);
        /// <summary>
        /// Sends an updateRequest to TFS contstructed from the contents of the given uba file
        /// </summary>
        void BulkUpdate(string path);
        /// <summary>
        ///     End the current test case run with the TFS result indicated be the given testOutcome.
        /// </summary>
        void EndTestCase(TestOutcome outcome);
        /// <summary>
        ///     Logs the given comment.
        /// </summary>
        void Log(string comment);

        /// <summary>
        ///     Start the test case with the given TFS id.
        /// </summary>
        void StartTestCase(int testcaseId);

        /// <summary>
        ///     Start the test case with the given TFS id and the given Configuration number.
        /// </summary>
        void StartTestCase(int testcaseId, int configuration);
    }
}
