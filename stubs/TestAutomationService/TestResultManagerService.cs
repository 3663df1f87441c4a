// Stand-in for the test-management service: the results of the active test run (a test case at a
// time, its log, attachments and outcome; result files added in bulk).
using System.Collections.Generic;
using System.ServiceModel;
using FenveZa.TestAutomation.Results;
using FenveZa.TestAutomation.Tests;

namespace TestAutomationService
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public class TestResultManagerService : ITestResultManager
    {
        private readonly TestStore _store;

        public TestResultManagerService(TestStore store)
        {
            _store = store;
        }

        public bool Ping() => true;

        public bool StartTestCase(int testcaseId) => StartTestCase(testcaseId, -1);

        /// <summary>Needs an active test run; a test case still open is left without outcome.</summary>
        public bool StartTestCase(int testcaseId, int configuration)
        {
            bool started = _store.ActiveRun != null;
            if (started)
            {
                _store.ActiveTestCase = new TestStore.TestCaseResult { TestCaseId = testcaseId, Configuration = configuration };
                _store.ActiveRun.Results.Add(_store.ActiveTestCase);
            }
            return _store.Told(started, "StartTestCase", testcaseId, configuration);
        }

        public bool Log(string comment)
        {
            _store.ActiveTestCase?.Log.Add(comment);
            return _store.Told(_store.ActiveTestCase != null, "Log", comment);
        }

        /// <summary>Keeps the file's content; a file that is not there is not added.</summary>
        public bool AddAttachment(string attachment)
        {
            byte[] content = TestStore.Read(attachment);
            bool added = _store.ActiveTestCase != null && content != null;
            if (added)
                _store.ActiveTestCase.Attachments.Add(new KeyValuePair<string, byte[]>(attachment, content));
            return _store.Told(added, "AddAttachment", attachment);
        }

        public bool EndTestCase(TestOutcome outcome)
        {
            bool ended = _store.ActiveTestCase != null;
            if (ended)
                _store.ActiveTestCase.Outcome = outcome;
            _store.ActiveTestCase = null;
            return _store.Told(ended, "EndTestCase", outcome);
        }

        public bool BulkUpdate(string path)
        {
            byte[] content = TestStore.Read(path);
            bool added = _store.ActiveRun != null && content != null;
            if (added)
                _store.ActiveRun.BulkUpdates.Add(new KeyValuePair<string, byte[]>(path, content));
            return _store.Told(added, "BulkUpdate", path);
        }
    }
}
