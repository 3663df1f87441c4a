/*
 * Lets Python scripts start, query and end test runs and read test configurations by forwarding
 * each call to the static TestManager, returning the wrapped results as they are.
 */
using System.Collections.Generic;
using FenveZa.TestAutomation.Tests;
using TestAutomationInterfaces.Python;
using _3S.ElreVia.ScriptEngine;

namespace FenveZa.TestAutomation.Python.Tests
{
  class ScriptTestManager : IScriptTestManager
  {
    private IScriptExecutor4 _executor;
    /// <summary>
    /// Rejects executors that are null or not IScriptExecutor4 by throwing NoNullAllowedException.
    /// </summary>
    public ScriptTestManager(IScriptExecutor executor) {
      this._executor = executor as IScriptExecutor4;
      if (this._executor == null)
      {
        throw new System.Data.NoNullAllowedException("IScriptExecutor4 is required for the python script engine");
      }
    }

    public void ClearActiveSession() {
      TestManager.ClearActiveSession();
    }

    public bool EndTestRun() {
      return TestManager.EndTestRun();
    }

    /// <summary>
    /// Reads the IsTestRunActive property of TestManager rather than calling a method.
    /// </summary>
    public bool IsTestRunActive() {
      return TestManager.IsTestRunActive;
    }

    public bool StartTestRun(string server, string project, int testPlan) {
      return TestManager.StartTestRun(server, project, testPlan);
    }

    /// <summary>
    /// Adds a suite name to the run and is otherwise identical to the three-argument overload.
    /// </summary>
    public bool StartTestRun(string server, string project, int testPlan, string suite) {
      return TestManager.StartTestRun(server, project, testPlan, suite);
    }

    /// <summary>
    /// Server, project and plan are passed in again here rather than taken from an active run.
    /// </summary>
    public IEnumerable<int> GetTestConfigurations(string server, string project, int testPlan, int testCaseId) {
      return TestManager.GetTestConfigurations(server, project, testPlan, testCaseId);
    }

    public IDictionary<string, string> GetConfigurationVariables(string server, string project, int configurationId) {
      return TestManager.GetConfigurationVariables(server, project, configurationId);
    }
  }
}
