using System.Collections.Generic;
using System.ServiceModel;

namespace FenveZa.TestAutomation.Tests
{
    /// <summary>
    /// Provides functionality for controlling test runs
    /// </summary>
    public class TestManager
    {
        #region Methods

        /// <summary>
        /// Retrieves the test manager service.
        /// </summary>
        /// <returns></returns>
        private static ITestManager GetManagerService()
        {
            return ServiceHelper.GetService<ITestManager>("TestManager");
        }

        /// <summary>
        /// Standardises the closure of the service.
        /// </summary>
        /// <param name="manager">The manager.</param>
        private static void Close(ITestManager manager)
        {
            // Channels that are not IContextChannel are left open; Close is only reached on the
            // success path, so an exception from the call leaves the channel unclosed.
            IContextChannel channel = manager as IContextChannel;

            if (channel != null)
            {
                channel.Close();
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Determines if a test run is known to be active
        /// </summary>
        public static bool IsTestRunActive
        {
            get
            {
                // A new connection is opened on every read of this property, and Ping is sent
                // before the real call.
                ITestManager manager = GetManagerService();

                if (manager != null)
                {
                    bool result = manager.IsTestRunActive();

                    Close(manager);

                    return result;
                }

                // Without the service no run is reported active, unlike the start and end methods,
                // which report success.
                return false;
            }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Starts a test run in a suite.
        /// </summary>
        /// <param name="server">The server.</param>
        /// <param name="project">The project.</param>
        /// <param name="testPlan">The test plan.</param>
        /// <param name="suite">The suite.</param>
        /// <returns>
        /// If a test run is successfuly created, true; otherwise false.
        /// </returns>
        public static bool StartTestRun(string server, string project, int testPlan, string suite)
        {
            ITestManager manager = GetManagerService();

            if (manager != null)
            {
                bool result = manager.StartTestRun(server, project, testPlan, suite);

                Close(manager);

                return result;
            }

            // Without the service the start is only logged and true is returned, so callers cannot
            // tell a logged start from a real one.
            ConsoleHelper.Log("NS: Test run STARTED on {0} for {1} : Plan ID {2}", server, project, testPlan);

            return true;
        }

        /// <summary>
        /// Starts a test run.
        /// </summary>
        /// <param name="server">The server.</param>
        /// <param name="project">The project.</param>
        /// <param name="testPlan">The test plan.</param>
        /// <returns>
        /// If a test run is successfuly created, true; otherwise false.
        /// </returns>
        public static bool StartTestRun(string server, string project, int testPlan)
        {
            // An empty suite still goes to the StartTestRunWithSuite operation, not the
            // three-argument contract overload.
            return StartTestRun(server, project, testPlan, string.Empty);
        }

        /// <summary>
        /// Ends the test run.
        /// </summary>
        /// <returns>If a test run is successfuly concluded, true; otherwise false.</returns>
        public static bool EndTestRun()
        {
            ITestManager manager = GetManagerService();

            if (manager != null)
            {
                bool result = manager.EndTestRun();

                Close(manager);

                return result;
            }

            // Without the service the end is logged and reported as successful.
            ConsoleHelper.Log("NS: Test run ENDED");

            return true;
        }

        /// <summary>
        /// Clear any active test session
        /// </summary>
        public static void ClearActiveSession()
        {
            ITestManager manager = GetManagerService();

            if (manager != null)
            {
                manager.ClearActiveSession();

                Close(manager);
            }
            else
            {
                ConsoleHelper.Log("NS: Test run CLEARDED");
            }
        }

        /// <summary>
        /// Gets the available configuration ids for a specific test case.
        /// </summary>
        /// <param name="server">The server.</param>
        /// <param name="project">The project.</param>
        /// <param name="testPlan">The test plan id.</param>
        /// <param name="testCaseId">The test case id.</param>
        /// <returns>
        /// An enumerable list describing the available configuration ids
        /// </returns>
        public static IEnumerable<int> GetTestConfigurations(string server, string project, int testPlan, int testCaseId)
        {
            ITestManager manager = GetManagerService();

            if (manager != null)
            {
                // The result is returned after closing the channel.
                IEnumerable<int> result = manager.GetTestConfigurations(server, project, testPlan, testCaseId);

                Close(manager);

                return result;
            }

            ConsoleHelper.Log("NS: Service not available to supply list of configurations");

            // Without the service an empty list is returned rather than null, so callers can
            // enumerate it safely.
            return new List<int>(0);
        }

        /// <summary>
        /// Gets the configuration variables.
        /// </summary>
        /// <param name="server">The server.</param>
        /// <param name="project">The project.</param>
        /// <param name="configurationId">The configuration id.</param>
        /// <returns></returns>
        public static IDictionary<string, string> GetConfigurationVariables(string server, string project, int configurationId)
        {
            ITestManager manager = GetManagerService();

            if (manager != null)
            {
                IDictionary<string, string> result = manager.GetConfigurationVariables(server, project, configurationId);

                Close(manager);

                return result;
            }

            ConsoleHelper.Log("NS: Service not available to supply list of configuration variables");

            // Without the service an empty dictionary is returned rather than null.
            return new Dictionary<string, string>(0);
        }

        #endregion
    }
}
