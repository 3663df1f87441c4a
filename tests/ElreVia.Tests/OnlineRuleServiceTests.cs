using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.Options;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Host;
using FenveZa.MachineControlStudio.OnlineRuleService;
using FenveZa.MachineControlStudio.OnlineRuleService.Environment;
using FenveZa.MachineControlStudio.OnlineRuleService.Rule;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>Parts 044/045: the online rule service checks a device and its applications with every rule of the
    /// plug-ins before the host downloads (here without a UI: default fixes, messages, cancel).</summary>
    [Collection("Host")]
    public class OnlineRuleServiceTests
    {
        /// <summary>In the primary project: [a parent device ›] a device of the id › App › a library manager
        /// referencing the libraries through placeholders.</summary>
        private static (Guid device, string app) Device(string id, bool bParent, params string[] libraries)
        {
            if (SystemInstances.Engine.Projects.PrimaryProject == null)
                HostRunner.Program.Run("new-project", "Rules");
            IObjectManager om = SystemInstances.ObjectMgr;
            int h = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            string name = "Drive" + Guid.NewGuid().ToString("N");
            Guid parent = bParent ? om.AddObject(h, Guid.Empty, Guid.NewGuid(), new DeviceObject(4096, "1000 0001", "1.0"), "Rack" + name, -1) : Guid.Empty;
            Guid device = om.AddObject(h, parent, Guid.NewGuid(), new DeviceObject(4096, id, "1.0"), name, -1);
            Guid app = om.AddObject(h, device, Guid.NewGuid(), new ApplicationObject(), "App", -1);
            var manager = new LibManObject();
            foreach (string library in libraries)
                manager.AddLibrary("#" + library);
            om.AddObject(h, app, Guid.NewGuid(), manager, "Library Manager", -1);
            return (device, (bParent ? "Rack" + name + "/" : "") + name + "/App");
        }

        /// <summary>Downloads the application as the host does without a main window (a logout before lets the
        /// service check the next download); the messages left for the device, each once (the program's start in
        /// ProgramStartTests leaves a second service that checks too).</summary>
        private static string[] Download((Guid device, string app) d, out Exception error)
        {
            IFrame frame = SystemInstances.Engine.Frame;
            SystemInstances.Engine.Frame = null;
            try
            {
                HostRunner.Program.Run("logout", d.app);
                error = Record.Exception(() => HostRunner.Program.Run("download", d.app));
            }
            finally
            {
                SystemInstances.Engine.Frame = frame;
            }
            return SystemInstances.MessageStorage.GetMessages(null).Where(m => m.ObjectGuid == d.device).Select(m => $"{m.Severity}: {m.Text}").Distinct().ToArray();
        }

        private static bool HasRulesFile(Guid device) => ((OnlineDevice)SystemInstances.OnlineMgr.GetOnlineDevice(device)).Files.ContainsKey("rules.ok");

        [Fact]
        public void AFailureWithoutAFixCancelsTheDownloadAndNoFixRuns()
        {
            HostRunner.Program.Run("install-library", "RulesA, 1.0.0.0 (Tests)", "4096-1000 0044=PlcOpenMinDriveDb=30.0");
            HostRunner.Program.Run("install-library", "RulesB, 1.0.0.0 (Tests)", "4096-1000 0044=plcopenmindrivedb=34.0;Other=1");
            var d = Device(RulesFileFactory.DeviceId, false, "RulesA", "RulesB");
            string[] messages = Download(d, out Exception error);
            Assert.IsType<CancelledByUserException>(error);
            // Every rule's result: the device rule's warning, the application's library constraint (the strictest,
            // without a parent drive) as an error.
            Assert.Equal(new[] { "Warning: The rules file is missing.", "Error: Library #RulesB requires parent drive firmware version >= 1.19." }, messages);
            Assert.False(HasRulesFile(d.device));
        }

        [Fact]
        public void ASuppressedWarningAndASatisfiedConstraintLetTheDownloadGoWithoutAFix()
        {
            // The dialog keeps the user's choice to suppress the rule's warnings in the user options.
            IOptionKey rules = SystemInstances.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey("5C6FF11E-F6AF-474B-84C1-CAB4DDD38407").CreateSubKey(RulesFileFactory.Metadata.Id.ToString());
            rules["IsSuppressed"] = true;
            try
            {
                HostRunner.Program.Run("install-library", "RulesC, 1.0.0.0 (Tests)", "4096-1000 0044=PlcOpenMinDriveDb=34.0");
                // Below a parent device without a PLCopen drive axis the constraint holds.
                var d = Device(RulesFileFactory.DeviceId, true, "RulesC");
                string[] messages = Download(d, out Exception error);
                Assert.Null(error);
                Assert.False(HasRulesFile(d.device));
                Assert.Equal(new[] { "Warning: The rules file is missing.", "Success: All library constraints were satisfied." }, messages);
            }
            finally
            {
                rules["IsSuppressed"] = false;
            }
        }

        [Fact]
        public void TheSafeTorqueOffRuleOfADriveFailsWhenItCannotReachTheDrive()
        {
            // 016's interpreter sees a drive in "1060 0205"; the device has no CT comms address to read its enable from.
            string[] messages = Download(Device("1060 0205", false), out Exception error);
            Assert.IsType<CancelledByUserException>(error);
            Assert.Equal(new[] { "Error: Safe Torque Off Enable failed: Communications with the device before application login are not supported." }, messages);
        }

        /// <summary>A download the checks cancelled is checked again when it is tried again (no logout in between).</summary>
        [Fact]
        public void ACancelledDownloadTriedAgainIsCheckedAgain()
        {
            var d = Device("1060 0205", false);
            Download(d, out Exception error);
            Assert.IsType<CancelledByUserException>(error);
            IFrame frame = SystemInstances.Engine.Frame;
            SystemInstances.Engine.Frame = null;
            try
            {
                Assert.IsType<CancelledByUserException>(Record.Exception(() => HostRunner.Program.Run("download", d.app)));
            }
            finally
            {
                SystemInstances.Engine.Frame = frame;
            }
        }

        [Fact]
        public void AnOpenedProjectKeepsItsLibraryReferencesAndTheRunnerAddsOne()
        {
            HostRunner.Program.Run("install-library", "RulesD, 1.0.0.0 (Tests)", "4096-1000 0045=PlcOpenMinDriveDb=31.0");
            HostRunner.Program.Run("install-library", "RulesE, 1.0.0.0 (Tests)", "4096-1000 0045=PlcOpenMinDriveDb=33.0");
            string file = Path.Combine(Path.GetTempPath(), "rules_libraries.xml");
            File.WriteAllText(file, "<Project><Object Name=\"Axis\" Type=\"{2B5C6D3E-7A14-4F0B-8C9D-1E2F3A4B5C6D}\"><Field Key=\"DeviceType\">4096</Field>"
                + "<Field Key=\"DeviceId\">1000 0045</Field><Field Key=\"DeviceVersion\">1.0</Field><Object Name=\"App\" Type=\"{639B491F-5557-464C-AF91-1471BAC9F549}\">"
                + "<Object Name=\"Library Manager\" Type=\"{9F8E7D6C-5B4A-4093-C2B1-A09E8D7C6B5A}\"><Field Key=\"Libraries\"><Item>#RulesD</Item></Field></Object></Object></Object></Project>");
            Assert.True(HostRunner.Program.Run("open-project", file));
            File.Delete(file);
            var d = (HostRunner.Program.Find("Axis").ObjectGuid, "Axis/App");
            Assert.Contains(Download(d, out Exception _), m => m.StartsWith("Error: Library #RulesD requires"));
            // A stricter library added to the library manager is the one the rule names.
            Assert.True(HostRunner.Program.Run("add-library", "Axis/App/Library Manager", "#RulesE"));
            Assert.Contains(Download(d, out Exception _), m => m.StartsWith("Error: Library #RulesE requires"));
        }

        [Fact]
        public void TheRunnerReportsADownloadARuleCancelledAndItsNextVerbShowsWhy()
        {
            var d = Device("1060 0205", false);
            IFrame frame = SystemInstances.Engine.Frame;
            SystemInstances.Engine.Frame = null;
            TextWriter output = Console.Out;
            var written = new StringWriter();
            Console.SetOut(written);
            try
            {
                Assert.Equal(0, HostRunner.Program.RunAll(new[] { "logout", d.app, "+", "download", d.app, "+", "messages" }));
            }
            finally
            {
                Console.SetOut(output);
                SystemInstances.Engine.Frame = frame;
            }
            Assert.Contains("download cancelled: Cancelled by the user." + System.Environment.NewLine, written.ToString());
            Assert.Contains("Error: Safe Torque Off Enable failed:", written.ToString());
        }
    }

    /// <summary>Input: another plug-in's rule for the devices "1000 0044": the device should hold the file rules.ok
    /// (a warning that may be suppressed); its default fix writes the file to the device.</summary>
    [TypeGuid("{405DE47C-21BC-4596-A752-CF4AFD2B8864}")]
    public class RulesFileFactory : IOnlineRuleFactory
    {
        public const string DeviceId = "1000 0044";

        public static readonly RuleMetadata Metadata = new RuleMetadata(new Guid("{839CA6D2-00A2-40E9-ABAA-DA29837A0500}"), RuleType.Device, "Rules file", true);

        private static readonly Guid WriteFile = new Guid("{FC4773CD-982C-4623-A276-A7729A1EF850}");

        public IEnumerable<RuleMetadata> AvailableRules => new[] { Metadata };

        public IEnumerable<IOnlineDeviceRule> GetDevicePreDownloadRules(IDeviceObject device) => device.DeviceIdentification.Id == DeviceId ? new[] { new FileRule() } : null;

        public IEnumerable<IOnlineAppRule> GetApplicationPreDownloadRules(IApplicationObject application) => null;

        private static IOnlineDevice3 Online(IDeviceObject device) => (IOnlineDevice3)SystemInstances.OnlineMgr.GetOnlineDevice(device.MetaObject.ObjectGuid);

        private class FileRule : IOnlineDeviceRule
        {
            public RuleMetadata Metadata => RulesFileFactory.Metadata;

            public Result PerformCheck(IDeviceCheckingEnvironment checkEnvironment) => ((OnlineDevice)Online(checkEnvironment.Device)).Files.ContainsKey("rules.ok")
                ? new Result(State.Passed, "The rules file is on the device.")
                : new Result(State.PassedWithWarning, "The rules file is missing.", new[] { new MitigationCommand(WriteFile, "Write", "Writes the rules file to the device.") }, 0);

            public void ExecuteMitigationCommand(IDeviceCommandEnvironment commandEnvironment, Guid commandId)
            {
                IFileDownload download = Online(commandEnvironment.Device).CreateFileDownload(new MemoryStream(new byte[] { 1 }), "rules.ok");
                download.EndDownload(download.BeginDownload(true, null, null));
            }
        }
    }
}
