/*
 * Registers scripting helpers under fixed global names when the script driver loads, so Python
 * scripts can reach configuration, test-run, result, project and compiler services, plus the
 * TestOutcome type and the shared device object.
 */
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.ScriptEngine;
using FenveZa.TestAutomation.Python.Configuration;
using FenveZa.TestAutomation.Python.Devices;
using FenveZa.TestAutomation.Python.Project;
using FenveZa.TestAutomation.Python.Tests;
using FenveZa.TestAutomation.Python.Tests.Results;
using FenveZa.TestAutomation.Tests;

namespace FenveZa.TestAutomation.Python
{
  [TypeGuid("{1AB3CC07-0C38-43AD-AB3D-404B770BA968}")]
  internal class TestAutomationScriptDriver : IScriptDriver
  {
    public void OnDriverLoad(IScriptExecutor executor) {
      // The first three helpers' constructors throw for an executor without IScriptExecutor4, so
      // such an executor stops the load at this first registration.
      executor.ProvideObjectForScript("configuration_manager", new ScriptConfigurationManager(executor));
      executor.ProvideObjectForScript("test_manager", new ScriptTestManager(executor));
      executor.ProvideObjectForScript("test_result_manager", new ScriptTestResultManager(executor));
      executor.ProvideObjectForScript("project_helper", new TestProjectHelperHelperScriptDriver(executor));
      executor.ProvideObjectForScript("compiler_helper", new Compiler.TestCompilerVersion(executor));
      // The enum type itself is prepared rather than a value, so scripts can name its members, for
      // example when calling EndTestCase.
      executor.ProvideObjectForScript("TestOutcome", executor.Engine.PrepareType(typeof(TestOutcome)));
      executor.ProvideObjectForScript("TestDeviceObject", TestDeviceObject.Instance);
    }
  }
}
