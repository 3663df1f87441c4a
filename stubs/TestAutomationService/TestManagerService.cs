// Stand-in for the test-management service: the test runs (one active at a time, of a plan the
// service knows) and the plans' configurations.
using System.Collections.Generic;
using System.ServiceModel;
using FenveZa.TestAutomation.Tests;

namespace TestAutomationService
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public class TestManagerService : ITestManager
    {
        private readonly TestStore _store;

        public TestManagerService(TestStore store)
        {
            _store = store;
        }

        public bool Ping() => true;

        public bool IsTestRunActive() => _store.Told(_store.ActiveRun != null, "IsTestRunActive");

        public bool StartTestRun(string server, string project, int testPlan) => StartTestRun(server, project, testPlan, string.Empty);

        public bool StartTestRun(string server, string project, int testPlan, string suite)
        {
            bool started = _store.ActiveRun == null && _store.HasPlan(server, project, testPlan);
            if (started)
            {
                _store.ActiveRun = new TestStore.TestRun { Server = server, Project = project, TestPlan = testPlan, Suite = suite };
                _store.Runs.Add(_store.ActiveRun);
            }
            return _store.Told(started, "StartTestRun", server, project, testPlan, suite);
        }

        public bool EndTestRun()
        {
            bool ended = _store.ActiveRun != null;
            if (ended)
                _store.ActiveRun.Ended = true;
            _store.ActiveRun = null;
            _store.ActiveTestCase = null;
            return _store.Told(ended, "EndTestRun");
        }

        public void ClearActiveSession()
        {
            _store.ActiveRun = null;
            _store.ActiveTestCase = null;
            _store.Told("cleared", "ClearActiveSession");
        }

        public IEnumerable<int> GetTestConfigurations(string server, string project, int testPlan, int testCaseId) =>
            _store.Told(_store.Configurations(server, project, testPlan, testCaseId), "GetTestConfigurations", server, project, testPlan, testCaseId);

        public IDictionary<string, string> GetConfigurationVariables(string server, string project, int configurationId) =>
            _store.Told(_store.Variables(server, project, configurationId), "GetConfigurationVariables", server, project, configurationId);
    }
}
