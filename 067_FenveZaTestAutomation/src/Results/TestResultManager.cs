using System.ServiceModel;
using FenveZa.TestAutomation.Tests;

namespace FenveZa.TestAutomation.Results
{
    /// <summary>
    /// Provides access to the test results manager
    /// </summary>
    public class TestResultManager
    {
        #region Methods

        /// <summary>
        /// Retrieves the test result manager.
        /// </summary>
        /// <returns></returns>
        private static ITestResultManager GetManagerService()
        {
            return ServiceHelper.GetService<ITestResultManager>("TestResultManager");
        }

        /// <summary>
        /// Standardises the closure of the service.
        /// </summary>
        /// <param name="manager">The manager.</param>
        private static void Close(ITestResultManager manager)
        {
            IContextChannel channel = manager as IContextChannel;

            if (channel != null)
            {
                channel.Close();
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Starts a test case and log entries will then be associated with the identified test case.
        /// </summary>
        /// <param name="testcaseId">The test case id.</param>
        /// <returns>If a test case is successfully started, true; otherwise false.</returns>
        public static bool StartTestCase(int testcaseId)
        {
            // The value -1 stands for no configuration, yet the call still goes to the
            // StartTestCaseWithConfiguration operation.
            return StartTestCase(testcaseId, -1);
        }

        /// <summary>
        /// Starts a test case and log entries will then be associated with the identified test case.
        /// </summary>
        /// <param name="testcaseId">The test case id.</param>
        /// <param name="configuration">The configuration.</param>
        /// <returns>If a test case is successfully started, true; otherwise false.</returns>
        public static bool StartTestCase(int testcaseId, int configuration)
        {
            // Every call opens its own connection, so the test case started here must be kept as
            // current by the service between calls.
            ITestResultManager manager = GetManagerService();

            if (manager != null)
            {
                bool result = manager.StartTestCase(testcaseId, configuration);

                Close(manager);

                return result;
            }

            // Without the service the start is logged and true is returned, so it looks like
            // success.
            ConsoleHelper.Log("NS: Test Case {0} - STARTED.", testcaseId);

            return true;
        }

        /// <summary>
        /// Writes a log entry for the current test case.
        /// </summary>
        /// <param name="comment">The comment.</param>
        /// <returns>If the log entry is successful, true; otherwise false.</returns>
        public static bool Log(string comment)
        {
            ITestResultManager manager = GetManagerService();

			if (manager != null)
            {
                bool result = manager.Log(comment);

                Close(manager);

                return result;
            }

			// Without the service the comment is dropped silently, with no console notice, and
			// true is still returned.
			return true;
        }

        /// <summary>
        /// Adds an attachment to the current test case.
        /// </summary>
        /// <param name="attachment">The attachment.</param>
        /// <returns>If the attachment is added successfully, true; otherwise false.</returns>
        public static bool AddAttachment(string attachment)
        {
			ITestResultManager manager = GetManagerService();

			if (manager != null)
            {
				bool result = manager.AddAttachment(attachment);

                Close(manager);

                return result;
            }

			// Without the service the attachment is ignored silently and true is still returned.
			return true;
        }

        /// <summary>
        /// Ends the currently active test case.
        /// </summary>
        /// <param name="outcome">The outcome.</param>
        /// <returns></returns>
        public static bool EndTestCase(TestOutcome outcome)
        {
            ITestResultManager manager = GetManagerService();

			if (manager != null)
            {
                bool result = manager.EndTestCase(outcome);

                Close(manager);

                return result;
            }

			// Without the service the outcome is discarded silently and true is still returned.
			return true;
        }

        /// <summary>
        /// Updates the currently active test run with additional test results
        /// </summary>
        /// <param name="path">The path to the resultfile.</param>
        /// <returns></returns>
        public static bool BulkUpdate(string path)
        {
            ITestResultManager manager = GetManagerService();

            if (manager != null)
            {
                // The path is passed as text, so it must be readable from the machine running the
                // service, which may be remote when an override is in place.
                bool result = manager.BulkUpdate(path);

                Close(manager);

                return result;
            }

            // Without the service the upload is only logged and reported as successful.
            ConsoleHelper.Log("NS: BulkUpdate {0}.", path);

            return true;
        }

        #endregion
    }
}
