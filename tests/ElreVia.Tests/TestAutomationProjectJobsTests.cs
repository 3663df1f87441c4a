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
        private static void Run(string verb, params string[] args) => Assert.True(HostRunner.Program.Run(verb, args));

        private static string File(string text)
        {
            string file = Path.Combine(Path.GetTempPath(), "test-automation-jobs-" + Guid.NewGuid().ToString("N") + ".xml");
            System.IO.File.WriteAllText(file, text);
            return file;
        }

        private static string Description(string version) =>
            File($"<DeviceDescription><Device><DeviceIdentification Type=\"4096\" Id=\"1060 0777\" Version=\"{version}\" /><DeviceInfo Name=\"Drive 777\" Vendor=\"Example\" /></Device></DeviceDescription>");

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
