/*
 * Gives Python scripts access to test result recording by passing each call unchanged to the
 * static TestResultManager; the executor check in the constructor is its only logic of its own.
 */
using FenveZa.TestAutomation.Results;
using FenveZa.TestAutomation.Tests;
using TestAutomationInterfaces.Python;
using _3S.ElreVia.ScriptEngine;

namespace FenveZa.TestAutomation.Python.Tests.Results
{
  class ScriptTestResultManager : IScriptTestResultManager
  {
    private IScriptExecutor4 _executor;
    /// <summary>
    /// Throws when the executor is null or not an IScriptExecutor4, since the as-cast returns null
    /// in both cases.
    /// </summary>
    public ScriptTestResultManager(IScriptExecutor executor) {
      this._executor = executor as IScriptExecutor4;
      if (this._executor == null)
      {
        throw new System.Data.NoNullAllowedException("IScriptExecutor4 is required for the python script engine");
      }
    }
    public void AddAttachment(string attachment) {
      TestResultManager.AddAttachment(attachment);
    }

    public void BulkUpdate(string path) {
      TestResultManager.BulkUpdate(path);
    }

    public void EndTestCase(TestOutcome outcome) {
      TestResultManager.EndTestCase(outcome);
    }

    public void Log(string comment) {
      TestResultManager.Log(comment);
    }

    public void StartTestCase(int testcaseId) {
      TestResultManager.StartTestCase(testcaseId);
    }

    /// <summary>
    /// Same as the overload above but also forwards a configuration number.
    /// </summary>
    public void StartTestCase(int testcaseId, int configuration) {
      TestResultManager.StartTestCase(testcaseId, configuration);
    }    
  }
}
