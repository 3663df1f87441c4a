/*
 * Runs the project-helper and compiler-helper jobs of the script driver against projects built by
 * the host runner. Each test builds a project with runner verbs: new project, imported
 * descriptions, added objects, a gateway or compiled code. It then writes a short Python script to
 * a temp file and runs it with run-script. Object paths passed in braces reach the script as text
 * it parses with System.Guid. The script's own asserts check what each job returns. The test then
 * reads the project through the object manager or the online manager to confirm the effect.
 */
using System;
using System.IO;
using _3S.ElreVia.Core;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.WorkspaceObject;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>The project jobs of the test-automation script driver (055) that need the host's device
    /// repository, Update Device, the project builder (046) and the project's workspace object.</summary>
    [Collection("Host")]
    public class TestAutomationProjectJobsTests
    {
        /// <summary>
        /// Any verb that returns false fails the test at once.
        /// </summary>
        private static void Run(string verb, params string[] args) => Assert.True(HostRunner.Program.Run(verb, args));

        /// <summary>
        /// Each call writes to a new guid-named temp file, so files of different tests never
        /// collide; nothing here deletes them.
        /// </summary>
        private static string File(string text)
        {
            string file = Path.Combine(Path.GetTempPath(), "test-automation-jobs-" + Guid.NewGuid().ToString("N") + ".xml");
            System.IO.File.WriteAllText(file, text);
            return file;
        }

        /// <summary>
        /// Only the version varies between calls, so importing twice installs two versions of one
        /// device with the same type and id.
        /// </summary>
        private static string Description(string version) =>
            File($"<DeviceDescription><Device><DeviceIdentification Type=\"4096\" Id=\"1060 0777\" Version=\"{version}\" /><DeviceInfo Name=\"Drive 777\" Vendor=\"Example\" /></Device></DeviceDescription>");

        /// <summary>
        /// Find throws ArgumentException for a path that does not exist, which the tests below use
        /// to check that an object is absent.
        /// </summary>
        private static IDeviceObject Device(string path) =>
            (IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(HostRunner.Program.Project, HostRunner.Program.Find(path).ObjectGuid).Object;

        /// <summary>A drive of 1.0.0.0 with 1.1.0.0 installed after it.</summary>
        private static void DriveWithNewerDescription()
        {
            Run("new-project", "Tests");
            Run("import-device-description", "-", Description("1.0.0.0"));
            Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "Drive", "4096", "1060 0777", "1.0.0.0");
            Run("import-device-description", "-", Description("1.1.0.0"));
        }

        private static string Script(string text)
        {
            string file = Path.Combine(Path.GetTempPath(), "test-automation-jobs-" + Guid.NewGuid().ToString("N") + ".py");
            System.IO.File.WriteAllText(file, text);
            return file;
        }

        /// <summary>
        /// Resolves a file beside the test assembly, where the build copies the test data.
        /// </summary>
        private static string Data(string file) => Path.Combine(Path.GetDirectoryName(typeof(TestAutomationProjectJobsTests).Assembly.Location), file);

        /// <summary>A module (1060 0320: PLC logic, application, task configuration) with POUs, and a gateway of the drives' gateway driver.</summary>
        private static void ModuleWithGateway(params string[] pous)
        {
            Run("new-project", "Tests");
            Run("import-device-description", "-", Data("ApplicationsProgrammingData/module.devdesc.xml"));
            // The module is added at top level from its imported description, which supplies the
            // Plc Logic/Application nodes that POUs go below.
            Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "Module", "4096", "1060 0320", "1.0.0.0");
            foreach (string pou in pous)
                Run("add-object", "39C4ED2B-903C-464c-9041-7DF4ECEE9609", "Module/Plc Logic/Application", pou);
            var online = SystemInstances.OnlineMgr;
            // The gateway is given the parameter set that its own driver creates; the address test
            // expects the device to end up on this gateway.
            online.AddGateway("Gateway-1", new Guid("1C34ABB7-1B87-4798-A8E4-CE7E92C3374D"), online.GetGatewayDriver(new Guid("1C34ABB7-1B87-4798-A8E4-CE7E92C3374D")).CreateParams());
        }

        [Fact]
        public void DriveAddressIsSetOnlyForTheDriveItselfAndTheDeviceGetsTheDrivesGateway()
        {
            ModuleWithGateway();
            // The first address, in brackets with a trailing .0, is accepted; the second, without
            // brackets, is refused and must leave the first address in place.
            Run("run-script", Script("import sys, System\nm = System.Guid(sys.argv[1])\n" +
                "assert project_helper.update_drive_address(m, '(127.0.0.3).0')\nassert not project_helper.update_drive_address(m, '127.0.0.4.1')"), "{Module}");
            var settings = Device("Module").CommunicationSettings;
            // Only the address inside the brackets is stored, and the device is put on Gateway-1
            // added above.
            Assert.Equal("127.0.0.3", settings.Address.ToString());
            Assert.Equal("Gateway-1", SystemInstances.OnlineMgr.GetGateway(settings.Gateway).Name);
        }

        [Fact]
        public void TasksComeFromThePousNamedAfterSupportedTasksAndDownloadAppLeavesTheApplicationStopped()
        {
            ModuleWithGateway("MainTask", "Other");
            // Only the POU named MainTask becomes a task, with a 10 ms interval; Other is not a
            // supported task name. DownloadApp on an unknown id returns false instead of throwing.
            Run("run-script", Script("import sys, System\nm, a = System.Guid(sys.argv[1]), System.Guid(sys.argv[2])\n" +
                "assert project_helper.add_tasks_from_pous(m, a, 10, 'ms')\nassert project_helper.DownloadApp(m, False, False)\n" +
                "assert not project_helper.DownloadApp(System.Guid.NewGuid(), True, True)"), "{Module}", "{Module/Plc Logic/Application}");
            // Find throws for a missing path, so this call alone checks that the task exists.
            HostRunner.Program.Find("Module/Plc Logic/Application/TaskConfiguration/MainTask");
            Assert.Throws<ArgumentException>(() => HostRunner.Program.Find("Module/Plc Logic/Application/TaskConfiguration/Other"));
            var application = SystemInstances.OnlineMgr.GetApplication(HostRunner.Program.Find("Module/Plc Logic/Application").ObjectGuid);
            // Downloading with both flags False leaves the application logged in but stopped.
            Assert.True(application.IsLoggedIn);
            Assert.Equal(_3S.ElreVia.Core.Online.ApplicationState.Stop, application.ApplicationState);
            ((_3S.ElreVia.Host.OnlineManager)SystemInstances.OnlineMgr).Logout(application.ApplicationGuid);
        }

        [Fact]
        public void ConnectorParameterIsWrittenAndDrivesAreReplacedByADifferentDevice()
        {
            Run("new-project", "Tests");
            // The two descriptions differ only in id, and both have parent connector 1 with a UINT
            // parameter 7.
            foreach (string id in new[] { "1060 0787", "1060 0788" })
                Run("import-device-description", "-", File($"<DeviceDescription><Device><DeviceIdentification Type=\"4096\" Id=\"{id}\" Version=\"1.0.0.0\" /><DeviceInfo Name=\"Drive\" Vendor=\"FenveZa\"><Custom><CTData><CTDeviceIdentification><Product>0</Product><Type>Drive</Type></CTDeviceIdentification></CTData></Custom></DeviceInfo>" +
                    "<Connector ModuleType=\"100\" Role=\"Parent\" ConnectorId=\"1\" Interface=\"CT.Slot\"><Parameter Id=\"7\" Name=\"Speed\" Type=\"std:UINT\"><Default>0</Default></Parameter></Connector></Device></DeviceDescription>"));
            foreach (string name in new[] { "A", "B", "C" })
                Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", name, "4096", "1060 0787", "1.0.0.0");
            // Connector 1 has parameter 7, which takes the value, but no parameter 8, so that call
            // returns false. update_drive_to_different must return A, the drive it changed.
            // UpdateDevicesToDifferent then finds the two drives still on the old id, and an id
            // with no description is refused.
            Run("run-script", Script("import sys, System\nc = System.Guid(sys.argv[1])\n" +
                "assert project_helper.set_connector_parameter_value(c, 1, 7, '1500') and not project_helper.set_connector_parameter_value(c, 1, 8, '1')\n" +
                "assert project_helper.update_drive_to_different('1060 0788') == System.Guid(sys.argv[2])\n" +
                "assert len(project_helper.UpdateDevicesToDifferent('1060 0787', '1060 0788')) == 2\nassert not project_helper.UpdateDeviceToDifferent(c, '9999 9999')"), "{C}", "{A}");
            // In the end all three drives carry the new id.
            Assert.All(new[] { "A", "B", "C" }, name => Assert.Equal("1060 0788", Device(name).DeviceIdentification.Id));
        }

        [Fact]
        public void PouBodyIsWrittenAndTheObjectsOfANamedDeviceMoveToAnotherApplication()
        {
            Run("new-project", "Tests");
            foreach (string device in new[] { "Old", "New" })
            {
                Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", device, "4096", "1000 0001");
                // Each device gets its own App, so the POU can move from Old's application to
                // New's.
                Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", device, "App");
            }
            Run("add-object", "39C4ED2B-903C-464c-9041-7DF4ECEE9609", "Old/App", "Pump");
            // The body read back must equal the one written. The first move takes Pump into
            // New/App and removes device Old, so a second move by that name finds nothing and
            // returns false.
            Run("run-script", Script("import sys, System\np, a = System.Guid(sys.argv[1]), System.Guid(sys.argv[2])\n" +
                "assert project_helper.set_pou_body(p, 'n := n + 1;') and project_helper.get_pou_body(p) == 'n := n + 1;'\n" +
                "assert project_helper.move_all_objects_from_named_device('Old', a, False) and not project_helper.move_all_objects_from_named_device('Old', a, False)"),
                "{Old/App/Pump}", "{New/App}");
            // Find throws if Pump did not arrive, and the next line checks that Old itself is
            // gone.
            HostRunner.Program.Find("New/App/Pump");
            Assert.Throws<ArgumentException>(() => HostRunner.Program.Find("Old"));
        }

        [Fact]
        public void MemoryLocationIsTheAreaOfTheCompiledPositionPou()
        {
            Run("new-project", "Tests");
            foreach (string device in new[] { "PLC", "PLC2" })
            {
                // Both devices get an App, but only PLC/App gets a POU named position.
                Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", device, "4096", "1000 0010");
                Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", device, "App");
            }
            Run("add-object", "39C4ED2B-903C-464c-9041-7DF4ECEE9609", "PLC/App", "position");
            foreach (string pou in new[] { "position", "prg" })
                Run("compile", "D606AFCB-1826-4FE0-B6D4-B9E285176C8D", Script($"PROGRAM {pou}\nVAR a : INT; END_VAR\na := a + 1;\nEND_PROGRAM\n"), pou == "prg" ? "PLC2/App" : "PLC/App");
            // getMemoryLocation gives 0 for the device whose application compiled position, and -1
            // both for a device without it and for text that is not a guid.
            Run("run-script", Script("import sys\nassert project_helper.getMemoryLocation(sys.argv[1]) == 0\n" +
                "assert project_helper.getMemoryLocation(sys.argv[2]) == -1 and project_helper.getMemoryLocation('no guid') == -1"), "{PLC}", "{PLC2}");
        }

        [Fact]
        public void UpdateAllDevicesTakesTheNewestInstalledDescription()
        {
            DriveWithNewerDescription();
            Run("run-script", File("assert project_helper.update_all_devices_to_latest()"));
            Assert.Equal("1.1.0.0", Device("Drive").DeviceIdentification.Version);
        }

        [Fact]
        public void AddChildAddsTheLatestDescriptionThroughTheProjectBuilderAndNothingForAnUnknownId()
        {
            DriveWithNewerDescription();
            Run("run-script", File("import sys, System\ndrive = System.Guid(sys.argv[1])\n" +
                "assert project_helper.add_child(drive, 4096, '1060 0777', 'LATEST') != System.Guid.Empty\n" +
                "assert project_helper.add_child(drive, 4096, '9999 9999', 'LATEST') == System.Guid.Empty"), "{Drive}");
            // The child is found below the drive under the name Drive777.
            Assert.Equal("1.1.0.0", Device("Drive/Drive777").DeviceIdentification.Version);
        }

        [Fact]
        public void SetCompilerVersionStoresTheProjectOptionsInTheWorkspaceObject()
        {
            Run("new-project", "Tests");
            try
            {
                Run("run-script", File("assert compiler_helper.set_compiler_version('3.5.16.0')"));
                Assert.Equal(new Version(3, 5, 16, 0), _3S.ElreVia.Core.Components.ComponentManager.Singleton.GetSystemInstance<_3S.ElreVia.Core.LanguageModel.ICompilerVersionManager6>().CompilerVersionToUse());
                var workspace = (IWorkspaceObject)SystemInstances.ObjectMgr.GetObjectToRead(HostRunner.Program.Project, _3S.ElreVia.Host.WorkspaceObject.ObjectGuid).Object;
                Assert.NotEmpty(workspace.OptionData);
            }
            finally
            {
                Run("run-script", File("compiler_helper.set_compiler_version('3.5.17.0')"));
            }
        }
    }
}
