/*
 * Drives the script driver's test-manager, test-result-manager, project-helper and compiler-helper
 * jobs from Python scripts run by the host runner. The service tests start a separate process
 * under mono that serves test plans from a file. It reports that it is serving on its first output
 * line and writes a line for each call it receives, with the result. Closing its standard input
 * ends it, after which the test reads everything it printed and looks for the expected calls. The
 * other tests run without that process and check the project or online state afterwards.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.DeviceObject;
using FenveZa.TestAutomation.Tests;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>The test-automation script driver (055) on its contracts (066) and the test-service client
    /// (067), in scripts of the host's script engine.</summary>
    [Collection("Host")]
    public class TestAutomationTests
    {
        private static string Script(string text)
        {
            // Also used for plain text files such as the attachment, the result file and the
            // plans, since it only writes the text to a fresh temp name.
            string file = Path.Combine(Path.GetTempPath(), "test-automation-tests-" + Guid.NewGuid().ToString("N") + ".py");
            File.WriteAllText(file, text);
            return file;
        }

        private static void Run(string verb, params string[] args) => Assert.True(HostRunner.Program.Run(verb, args));

        private static string Data(string name) =>
            Path.Combine(Path.GetDirectoryName(typeof(TestAutomationTests).Assembly.Location), "TestAutomationData", name);

        /// <summary>The test-management service stand-in, serving the plans of the file until its input ends.</summary>
        private static Process StartService(string plans)
        {
            // Input is redirected so that closing it ends the service; output is redirected to
            // wait for the ready line and collect the call log.
            var service = Process.Start(new ProcessStartInfo("mono", $"\"{Path.Combine(Path.GetDirectoryName(typeof(TestAutomationTests).Assembly.Location), "TestAutomationService.exe")}\" \"{plans}\"")
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true,
            });
            // ReadLine blocks until the service prints its first line, so the script cannot call
            // it before it reports serving.
            Assert.StartsWith("TestAutomationService: serving", service.StandardOutput.ReadLine());
            return service;
        }

        [Fact]
        public void ScriptRunsTheTestCasesOfAPlanAndTheServiceKeepsTheirLogsAttachmentsAndOutcomes()
        {
            string attachment = Script("trace of the run");
            using (Process service = StartService(Data("plans.xml")))
            {
                Run("new-project", "Tests");
                try
                {
                    // The data folder's script runs the plan, and the attachment file path is
                    // passed to it as its argument.
                    Run("run-script", Data("testrun.py"), attachment);
                }
                finally
                {
                    // Mono's WCF client leaves an ambient transaction on the thread after its calls; the
                    // tests after this one would enlist their connections in it.
                    System.Transactions.Transaction.Current = null;
                }
                // Input is closed first so the service exits; only then can ReadToEnd return, and
                // WaitForExit does not hang.
                service.StandardInput.Close();
                string told = service.StandardOutput.ReadToEnd();
                service.WaitForExit();
                // Each expected line is checked on its own, not in order; the attachment path is
                // the one handed to the script, and an unknown configuration name is answered
                // False.
                foreach (string line in new[] { "StartTestCase(101, 1) -> True", "Log(case 101 on 0001 2000) -> True", $"AddAttachment({attachment}) -> True",
                    "EndTestCase(Passed) -> True", "StartTestCase(102, 2) -> True", "EndTestCase(Failed) -> True",
                    "ApplyConfiguration(Drive over Ethernet) -> True", "ApplyConfiguration(No such configuration) -> False" })
                    Assert.Contains("TestAutomationService: " + line, told);
            }
        }

        [Fact]
        public void BulkUpdateSendsTheResultFileAsABulkUpdateNotAsAnAttachment()
        {
            string results = Script("results of the run");
            using (Process service = StartService(Data("plans.xml")))
            {
                Run("new-project", "Tests");
                try
                {
                    // The result file path reaches BulkUpdate as the script's first argument.
                    Run("run-script", Script("assert test_manager.StartTestRun('http://tfs.local:8080/tfs', 'MCS', 7)\n" +
                        "import sys\ntest_result_manager.BulkUpdate(sys.argv[1])\nassert test_manager.EndTestRun()"), results);
                }
                finally
                {
                    System.Transactions.Transaction.Current = null;
                }
                service.StandardInput.Close();
                string told = service.StandardOutput.ReadToEnd();
                service.WaitForExit();
                Assert.Contains($"TestAutomationService: BulkUpdate({results}) -> True", told);
                // No AddAttachment line at all shows the file went only through BulkUpdate.
                Assert.DoesNotContain("AddAttachment", told);
            }
        }

        [Fact]
        public void ConfigurationDeviceIsAddedFromTheConfigurationsVariablesAndOneWithoutADeviceIsRefused()
        {
            // Configuration 1 names a device id, a device type and an address; configuration 3 has
            // only an address, and the job must refuse it with 'No device Id specified'.
            string plans = Script("<TestPlans><Project server='s' name='MCS'><Configuration id='1' name='Module'><Variable name='DeviceId' value='1060 0320' />" +
                "<Variable name='DeviceType' value='4096' /><Variable name='Address_1' value='127.0.0.5' /></Configuration>" +
                "<Configuration id='3' name='None'><Variable name='Address_1' value='127.0.0.7' /></Configuration></Project></TestPlans>");
            using (Process service = StartService(plans))
            {
                Run("new-project", "Tests");
                // The module's description is imported so the device that configuration 1 names
                // can be added.
                Run("import-device-description", "-", Path.Combine(Path.GetDirectoryName(typeof(TestAutomationTests).Assembly.Location), "ApplicationsProgrammingData", "module.devdesc.xml"));
                try
                {
                    Run("run-script", Script("import System\nassert project_helper.add_configuration_device('s', 'MCS', 1) != System.Guid.Empty\n" +
                        "try:\n    project_helper.add_configuration_device('s', 'MCS', 3)\n    assert False\nexcept System.Exception as e:\n    assert e.Message == 'No device Id specified'"));
                }
                finally
                {
                    // The service is ended in the finally, so a failing script does not leave the
                    // process running.
                    System.Transactions.Transaction.Current = null;
                    service.StandardInput.Close();
                    service.WaitForExit();
                }
                int h = SystemInstances.Engine.Projects.PrimaryProject.Handle;
                // Scans every object of the project for the one device with that id; Single fails
                // the test if there is none or more than one.
                var module = SystemInstances.ObjectMgr.GetAllObjects(h).Select(g => SystemInstances.ObjectMgr.GetObjectToRead(h, g).Object).OfType<IDeviceObject>().Single(d => d.DeviceIdentification.Id == "1060 0320");
                // The address comes from the Address_1 variable of configuration 1.
                Assert.Equal("127.0.0.5", module.CommunicationSettings.Address.ToString());
            }
        }

        [Fact]
        public void WithoutTheServiceNoRunIsActiveAndTheCallsReportSuccess()
        {
            Run("new-project", "Tests");
            // With no service process, StartTestRun still returns true, no configurations come
            // back, and the test case calls do not throw.
            string file = Script("assert not test_manager.IsTestRunActive()\n" +
                "assert test_manager.StartTestRun('http://tfs.local:8080/tfs', 'MCS', 7)\n" +
                "assert len(list(test_manager.GetTestConfigurations('http://tfs.local:8080/tfs', 'MCS', 7, 101))) == 0\n" +
                "test_result_manager.StartTestCase(101)\ntest_result_manager.EndTestCase(TestOutcome.Passed)");
            Run("run-script", file);
            // Afterwards the static TestManager reports no active run.
            Assert.False(TestManager.IsTestRunActive);
        }

        [Fact]
        public void ProjectHelperDisablesOnlyDevicesAndRemovesAnObjectOnce()
        {
            Run("new-project", "Tests");
            Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "PLC", "4096", "1000 0001");
            Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App");
            Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "Drive", "4096", "1000 0002");
            // The ids are read before the script runs, since the drive will be removed and Find
            // would then throw.
            Guid app = HostRunner.Program.Find("PLC/App").ObjectGuid, drive = HostRunner.Program.Find("Drive").ObjectGuid;
            // disable_object accepts the PLC device but refuses its application; the first removal
            // of the drive succeeds and the second finds nothing to remove.
            string file = Script("import sys, System\napp, drive = System.Guid(sys.argv[1]), System.Guid(sys.argv[2])\n" +
                "plc = project_helper.GetFirstDeviceById('1000 0001')\n" +
                "assert project_helper.get_owner_device_name(app) == 'PLC'\n" +
                "assert project_helper.disable_object(plc) and not project_helper.disable_object(app)\n" +
                "assert project_helper.remove_object(drive) and not project_helper.remove_object(drive)");
            Run("run-script", file, app.ToString(), drive.ToString());
            int handle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            Guid plc = HostRunner.Program.Find("PLC").ObjectGuid;
            Assert.True(((IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(handle, plc).Object).Disable);
            Assert.False(SystemInstances.ObjectMgr.ExistsObject(handle, drive));
        }

        [Fact]
        public void DownloadAllDownloadsAndStartsTheApplicationOfEachDevice()
        {
            Run("new-project", "Tests");
            foreach (string device in new[] { "PLC", "PLC2" })
            {
                Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", device, "4096", "1000 0001");
                Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", device, "App");
            }
            Run("run-script", Script("project_helper.download_all()"));
            // Both applications must end in Run, unlike DownloadApp with both flags False, which
            // leaves Stop.
            Assert.All(new[] { "PLC/App", "PLC2/App" }, path =>
                Assert.Equal(_3S.ElreVia.Core.Online.ApplicationState.Run, SystemInstances.OnlineMgr.GetApplication(HostRunner.Program.Find(path).ObjectGuid).ApplicationState));
        }

        [Fact]
        public void CompilerHelperTellsTheLatestInstalledCompilerAndRefusesTextThatIsNoVersion()
        {
            Run("new-project", "Tests");
            string file = Script("assert compiler_helper.latest_compiler.ToString() == '3.5.17.0'\n" +
                "assert compiler_helper.compiler_greater_or_eq(3, 5, 17, 0) and not compiler_helper.compiler_greater_or_eq(3, 5, 18, 0)\n" +
                "assert not compiler_helper.set_compiler_version('3.5.x')");
            Run("run-script", file);
        }
    }
}
