using System;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Host;
using FenveZa.OfflineCyclicData;
using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Links;
using FenveZa.OfflineCyclicData.Links.Mappings;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>More jobs of the offline cyclic data engine (052), its script driver (051) and 016's task editor, on
    /// OfflineCyclicEngineTests' project of three RT Ethernet drives D1..D3 with links 5 (D1 to D2) and 7 (D2 to D1, D3).</summary>
    [Collection("Host")]
    public class OfflineCyclicJobsTests
    {
        private static readonly Guid MultipleDownload = new Guid("fe09b175-5f71-413a-b5ed-253520184b64");

        private static void Run(params string[] verb) => Assert.True(HostRunner.Program.Run(verb[0], verb.Skip(1).ToArray()));

        private static Guid Guid(string path) => HostRunner.Program.Find(path).ObjectGuid;

        /// <summary>The link id pool hands out the lowest free id of its range and takes back only ids of it; the
        /// mapping helper gives a link's mapping type; a drive's link device is not hidden (only below an Ethernet device).</summary>
        [Fact]
        public void ThePoolsTheMappingHelperAndTheHiddenObjectAdornerServeTheLinks()
        {
            OfflineCyclicEngineTests.Project(true);
            long id = CyclicSysInstances.LinkIdPool.GetNextId();
            Assert.InRange(id, 256, 1023);
            Assert.False(CyclicSysInstances.LinkIdPool.IsAvailable(id));
            Assert.True(CyclicSysInstances.LinkIdPool.ReleaseId(id));
            Assert.False(CyclicSysInstances.LinkIdPool.ReleaseId(100));
            ICyclicLink subscriber = CyclicSysInstances.LinkManager.GetReadOnlyLinks(5).Single(l => l.LinkDirection == LinkDirection.Subscribe);
            Assert.Equal(MappingType.Block, CyclicSysInstances.MappingHelper.GetMappingType(subscriber));
            var adorner = (LinkDeviceHiddenObjectAdorner)ComponentManager.Singleton.CreateInstance(new Guid("81ADC26B-00F2-4183-AB02-72FABEF631FE"));
            Assert.False(adorner.ShouldBeHidden(HostRunner.Program.Project, Guid("D1/RT")));
        }

        /// <summary>Removing a publisher that has no subscriber gives its link id back to the pool.</summary>
        [Fact]
        public void RemovingAPublisherWithoutSubscribersReleasesItsLinkId()
        {
            OfflineCyclicEngineTests.Project(true);
            long id = CyclicSysInstances.LinkIdPool.GetNextId();
            ICyclicLink publisher = CyclicSysInstances.LinkManager.CreatePublisher(OfflineCyclicEngineTests.LinkDevice("D1"), (int)id, LinkType.NonSynchronous, 10000, 2, new Guid("1724BED7-B347-4A13-9402-4C0C3CB2BEA3"));
            SystemInstances.ObjectMgr.RemoveObject(HostRunner.Program.Project, publisher.MetaObject.ObjectGuid);
            Assert.True(CyclicSysInstances.LinkIdPool.IsAvailable(id));
        }

        /// <summary>A link's mapping mode set to Variable gives its mappings in use the type Single.</summary>
        [Fact]
        public void ALinksVariableMappingModeGivesItsMappingsTheirType()
        {
            OfflineCyclicEngineTests.Project(true);
            var meta = SystemInstances.ObjectMgr.GetObjectToModify(HostRunner.Program.Project, Guid("D1/RT/Publish_Sync_ID5"));
            var link = (ICyclicLink)meta.Object;
            link.MappingMode = MappingMode.Variable;
            SystemInstances.ObjectMgr.SetObject(meta, true, null);
            Assert.Equal(new[] { MappingType.Single }, link.Mappings.Where(m => m.Type != MappingType.Empty).Select(m => m.Type).Distinct().ToArray());
        }

        /// <summary>A link keeps the prefix of its direction: a rename without it is refused.</summary>
        [Fact]
        public void ALinksNewNameMustStartWithItsDirectionsPrefix()
        {
            OfflineCyclicEngineTests.Project(true);
            Guid link = Guid("D1/RT/Publish_Sync_ID5");
            Exception refused = Assert.ThrowsAny<Exception>(() => SystemInstances.ObjectMgr.RenameObject(HostRunner.Program.Project, link, "Sync5"));
            Assert.Equal("Sync5 is an invalid name. The prefix Publish_ is required.", refused.Message);
            SystemInstances.ObjectMgr.RenameObject(HostRunner.Program.Project, link, "Publish_Speed");
            Assert.Equal("Publish_Speed", SystemInstances.ObjectMgr.GetMetaObjectStub(HostRunner.Program.Project, link).Name);
        }

        /// <summary>The host's download of a drive's application carries the peer-data tag (0x4000, vendor 1060) with its
        /// link device's SML image; an application with no link device above gets none.</summary>
        [Fact]
        public void ThePeerDataTagOfADrivesApplicationHoldsItsSmlImage()
        {
            Environment.SetEnvironmentVariable("COMMS_NETWORK", OfflineCyclicEngineTests.Data("network.xml"));
            try
            {
                string output = HostFixture.RunProgram(OfflineCyclicEngineTests.ProgramProject() + " + target-setting D1 'memory-layout\\areas\\area_0\\flags' \"Data, Code\""
                    + " + target-setting D1 'memory-layout\\areas\\area_0\\size' 65536 + compile CC6D601F-AB32-4991-AC54-1EE1B3E1C871 \""
                    + System.IO.Path.Combine(System.IO.Path.GetDirectoryName(OfflineCyclicEngineTests.Data("")), "ApplicationsProgrammingData", "clock.st")
                    + "\" \"D1/Plc Logic/Application\" + download \"D1/Plc Logic/Application\" + download-tags \"D1/Plc Logic/Application\" + download PLC/App + download-tags PLC/App", out int exitCode);
                Assert.Equal(0, exitCode);
                Assert.Matches("^vendor 1060\ttag 0x4000\t[1-9][0-9]* bytes$", Assert.Single(output.Split('\n').Select(l => l.Trim()), l => l.Contains("tag 0x4000")));
            }
            finally
            {
                Environment.SetEnvironmentVariable("COMMS_NETWORK", null);
            }
        }

        /// <summary>The script driver subscribes a device to a link (once), removes a device's links, and downloads
        /// the link configuration: the applications of the devices with links, then the download options.</summary>
        [Fact]
        public void ScriptsSubscribeRemoveAndDownloadTheLinks()
        {
            OfflineCyclicEngineTests.Project(true);
            string[] arguments = null;
            EventHandler<CommandExecutingEventArgs> executing = (sender, e) =>
            {
                if (e.CommandGuid == MultipleDownload)
                {
                    arguments = e.BatchArguments;
                    e.Cancel(new CancelledByUserException());
                }
            };
            string file = System.IO.Path.GetTempFileName();
            SystemInstances.Engine.CommandManager.CommandExecuting += executing;
            try
            {
                Run("run-script", OfflineCyclicEngineTests.Data("subscribers.py"), file);
            }
            finally
            {
                SystemInstances.Engine.CommandManager.CommandExecuting -= executing;
            }
            string[] lines = System.IO.File.ReadAllLines(file);
            Assert.Contains("D3 links: ['Subscribe_Cyclic_ID7', 'Subscribe_Sync_ID5']", lines);
            Assert.Contains("refused: The name 'Subscribe_Sync_ID5' is already used.", lines);
            Assert.Contains("D3 links after removing: 0", lines);
            Assert.Equal("_3S.ElreVia.Core.CancelledByUserException: Cancelled by the user.", lines.Last());
            Assert.Equal(new[] { "D1.Application", "D2.Application", "online-change=never", "init-persistent-vars", "delete-old-apps", "start-all-apps" }, arguments);
        }

        /// <summary>The script driver's download of the link configuration passes 045's pre-download checks: the Safe
        /// Torque Off check of a drive with no device above it (an applications module's type) reads its own 10.02
        /// (both drives disabled) instead of failing on the missing parent.</summary>
        [Fact]
        public void TheLinkConfigurationDownloadPassesTheSafeTorqueOffCheck()
        {
            Environment.SetEnvironmentVariable("COMMS_NETWORK", OfflineCyclicEngineTests.Data("network.xml"));
            try
            {
                // The drives' memory (one area, as 016's memory check asks before a download) and their compiled applications.
                string words = OfflineCyclicEngineTests.ProgramProject() + " + target-setting D1 'memory-layout\\areas\\area_0\\flags' \"Data, Code\""
                    + " + target-setting D1 'memory-layout\\areas\\area_0\\size' 65536";
                foreach (string app in new[] { "D1/Plc Logic/Application", "D2/Plc Logic/Application" })
                    words += " + compile CC6D601F-AB32-4991-AC54-1EE1B3E1C871 \"" + System.IO.Path.Combine(System.IO.Path.GetDirectoryName(OfflineCyclicEngineTests.Data("")), "ApplicationsProgrammingData", "clock.st") + "\" \"" + app + "\"";
                string output = HostFixture.RunProgram(words
                    + " + run-script \"" + OfflineCyclicEngineTests.Data("subscribers.py") + "\" + messages", out int exitCode);
                Assert.Equal(0, exitCode);
                string[] lines = output.Split('\n').Select(l => l.Trim()).ToArray();
                Assert.Contains("Link configuration download successful", lines);
                Assert.Equal(2, lines.Count(l => l == "Success: The drive is disabled."));
            }
            finally
            {
                Environment.SetEnvironmentVariable("COMMS_NETWORK", null);
            }
        }

        /// <summary>The script driver's link monitor creates the monitors, which the monitor manager polls, and
        /// releases them (the manager hands out no monitor of its own for a link). A device monitor asks the drive's
        /// RT Ethernet module (option 1): D1's answers with its values, D3 (not on the network) with none.</summary>
        [Fact]
        public void ScriptsCreateAndReleaseTheLinkMonitors()
        {
            Environment.SetEnvironmentVariable("COMMS_NETWORK", OfflineCyclicEngineTests.Data("network.xml"));
            try
            {
                string output = HostFixture.RunProgram(OfflineCyclicEngineTests.ProgramProject() + " + run-script \"" + OfflineCyclicEngineTests.Data("monitors.py") + "\"", out int exitCode);
                Assert.Equal(0, exitCode);
                string[] lines = output.Split('\n').Select(l => l.Trim()).ToArray();
                Assert.Contains("monitoring True", lines);
                Assert.Contains("D1: Ok, network Active, 250 messages/s, operational True (Good)", lines);
                Assert.Contains("D3: Timeout, network Initialising, 0 messages/s, operational False (Unknown)", lines);
                Assert.Contains("monitors released", lines);
            }
            finally
            {
                Environment.SetEnvironmentVariable("COMMS_NETWORK", null);
            }
        }

        /// <summary>A device monitor's link monitors decode a publisher's status as a transmit link's, a subscriber's as a
        /// receive link's (D1 publishes link 5 and subscribes to link 7); one of a link D1 lacks (99) shows as Unknown and
        /// gives its requests.</summary>
        [Fact]
        public void ALinkMonitorDecodesTheStatusOfItsLinksDirection()
        {
            OfflineCyclicEngineTests.Project(true);
            var meta = OfflineCyclicEngineTests.LinkDevice("D1").MetaObject;
            var monitor = CyclicSysInstances.MonitorManager.RequestMonitor<FenveZa.OfflineCyclicData.Monitoring.IDeviceMonitor>(meta);
            try
            {
                Assert.True(monitor.GetLinkMonitor(5, LinkDirection.Publish).LinkStatus.Value.IsTransmit);
                Assert.False(monitor.GetLinkMonitor(7, LinkDirection.Subscribe).LinkStatus.Value.IsTransmit);
                var unknown = monitor.GetLinkMonitor(99, LinkDirection.Publish);
                Assert.Equal("Unknown", unknown.ToString());
                Assert.NotNull(unknown.GetRequests(FenveZa.OfflineCyclicData.Monitoring.RtmoeVersion.OnePointTwo).ToList());
            }
            finally
            {
                CyclicSysInstances.MonitorManager.ReleaseMonitor(meta, monitor);
            }
        }

        /// <summary>Releasing a link device's monitor, which the manager asked at the module behind the drive, finds
        /// and lets it go, closing the connection of the address monitor that held it, so a later request gets a new one.</summary>
        [Fact]
        public void ReleasingALinkDevicesMonitorLetsItGo()
        {
            OfflineCyclicEngineTests.Project(true);
            var meta = OfflineCyclicEngineTests.LinkDevice("D1").MetaObject;
            var monitor = CyclicSysInstances.MonitorManager.RequestMonitor<FenveZa.OfflineCyclicData.Monitoring.IDeviceMonitor>(meta);
            var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            var address = ((System.Collections.IEnumerable)CyclicSysInstances.MonitorManager.GetType().GetField("_monitors", flags).GetValue(CyclicSysInstances.MonitorManager))
                .Cast<object>().Single(a => ((System.Collections.IDictionary)a.GetType().GetProperty("SubMonitors").GetValue(a)).Contains(monitor));
            Assert.NotNull(address.GetType().GetField("_user", flags).GetValue(address));
            Assert.True(CyclicSysInstances.MonitorManager.ReleaseMonitor(meta, monitor));
            Assert.Null(address.GetType().GetField("_user", flags).GetValue(address));
            var again = CyclicSysInstances.MonitorManager.RequestMonitor<FenveZa.OfflineCyclicData.Monitoring.IDeviceMonitor>(meta);
            Assert.NotSame(monitor, again);
            CyclicSysInstances.MonitorManager.ReleaseMonitor(meta, again);
        }

        /// <summary>The SML file handler says the drive deleted the configuration file only where it did: D1's file, once;
        /// not a second time (none there), nor on D3, which is not on the network.</summary>
        [Fact]
        public void DeletingTheSmlFileSaysWhetherTheDriveDeletedIt()
        {
            OfflineCyclicEngineTests.Project(false);
            Environment.SetEnvironmentVariable("COMMS_NETWORK", OfflineCyclicEngineTests.Data("network.xml"));
            try
            {
                var settings = Moq.Mock.Of<FenveZa.OfflineCyclicData.Files.ISmlFileSettings>(s => s.TargetFilePath == "/ecmp/cyclic/config.sml");
                var device = OfflineCyclicEngineTests.LinkDevice("D1");
                FenveZa.CommsServer.StandInDrive.Find(device.Protocol, device.Address).Files[settings.TargetFilePath] = new byte[1];
                using (var handler = CyclicSysInstances.SmlFileManager.CreateHandler(device))
                {
                    Assert.True(handler.DeleteFile(settings));
                    Assert.False(handler.DeleteFile(settings));
                }
                using (var handler = CyclicSysInstances.SmlFileManager.CreateHandler(OfflineCyclicEngineTests.LinkDevice("D3")))
                    Assert.False(handler.DeleteFile(settings));
            }
            finally
            {
                Environment.SetEnvironmentVariable("COMMS_NETWORK", null);
            }
        }

        /// <summary>Disable Device on a drive's RT Ethernet node disables the drive (the host's command) and its link
        /// device (052's customization of it); Enable Device undoes both.</summary>
        [Fact]
        public void DisableDeviceAlsoDisablesTheLinkDevice()
        {
            OfflineCyclicEngineTests.Project(true);
            try
            {
                Run("select", "D1/RT");
                Run("menu-command", "53BB412D-8007-4439-9AF9-5708DA68AA48");
                Assert.False(OfflineCyclicEngineTests.LinkDevice("D1").Enabled);
                Assert.True(((_3S.ElreVia.DeviceObject.IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(HostRunner.Program.Project, Guid("D1")).Object).Disable);
                Run("menu-command", "53BB412D-8007-4439-9AF9-5708DA68AA48");
                Assert.True(OfflineCyclicEngineTests.LinkDevice("D1").Enabled);
            }
            finally
            {
                SystemInstances.Engine.Frame = null;
            }
        }

        /// <summary>A link device's language model holds the CRC of its settings (a changed setting, a new CRC: the
        /// application is compiled again).</summary>
        [Fact]
        public void TheLinkDevicesLanguageModelHoldsTheCrcOfItsSettings()
        {
            OfflineCyclicEngineTests.Project(true);
            var device = (_3S.ElreVia.Core.LanguageModel.ILanguageModelProvider)OfflineCyclicEngineTests.LinkDevice("D3");
            string before = device.GetLanguageModel();
            Assert.Contains("__ItemCrc : DWORD := " + OfflineCyclicEngineTests.LinkDevice("D3").GenerateDeviceCrc32() + ";", before);
            Run("call", "/D3/RT", "set_VlanEnabled", "true");
            Assert.DoesNotContain(System.Text.RegularExpressions.Regex.Match(before, "__ItemCrc : DWORD := [0-9]+;").Value, device.GetLanguageModel());
        }

        /// <summary>The consistency handlers: removing one of two subscribers of a multicast link gives its publisher
        /// the other one's address; a link added to a disabled link device enables it; a link is not pasted.</summary>
        [Fact]
        public void TheConsistencyHandlersKeepTheLinksInStep()
        {
            const string Address = " + call /D2/RT/Publish_Cyclic_ID7 get_TransportAddress + call - ToString";
            string output = HostFixture.RunProgram(OfflineCyclicEngineTests.ProgramProject() + " + generate-code PLC/App" + Address
                + " + run-script \"" + OfflineCyclicEngineTests.Data("subscribers.py") + "\"" + Address
                + " + call /D3/RT set_Enabled false + run-script \"" + OfflineCyclicEngineTests.Data("second-publisher.py") + "\" + call /D3/RT get_Enabled"
                + " + paste D1/RT/Publish_Sync_ID5 D2/RT", out int exitCode);
            string[] lines = output.Split('\n').Select(l => l.Trim()).ToArray();
            Assert.Equal(new[] { "239.255.1.1", "127.0.0.11" }, lines.Where(l => l == "239.255.1.1" || l == "127.0.0.11").ToArray());
            Assert.Equal("True", lines[Array.IndexOf(lines, "Publish_Sync_ID5") + 1]);
            Assert.Contains("paste failed: Cyclic Links can not be copied and pasted.", lines);
            Assert.Equal(1, exitCode);
        }

        /// <summary>A device's new address, as the host's device manager announces it (DeviceAddressChanging), reaches its
        /// link device (AutoLinkPropHandler): a drive's link device without an address takes the interface address the new
        /// one names and keeps it at the next change, one whose address names no interface stays without (D2); a coupler's
        /// link device (CANopen index mappings) follows its device's address.</summary>
        [Fact]
        public void ALinkDeviceTakesTheAddressItsDeviceIsGiven()
        {
            OfflineCyclicEngineTests.Project(false);
            Run("import-device-description", "-", OfflineCyclicEngineTests.Data("coupler.devdesc.xml"));
            Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "C1", "42002", "1060 2002", "1.0.0.0");
            Run("add-object", "CF679ACA-5A77-4A95-A9A8-BDB00C8BBA54", "C1", "RT");
            foreach (string[] change in new[] { new[] { "D1", "127.0.0.11", "127.0.0.1" }, new[] { "D1", "127.0.0.21", "127.0.0.2" }, new[] { "C1", "127.0.0.31" }, new[] { "C1", "127.0.0.32" } })
            {
                Run("call", "$a=08E5A365-A897-4653-BB01-31E3CBFF41D1", "SetAddress", change[1]);
                if (change.Length > 2)
                {
                    Run("call", "$i=System.Net.IPAddress", "Parse", change[2]);
                    Run("call", "$a", "SetInterfaceAddress", "$i");
                }
                Run("call", "/" + change[0], "get_CommunicationSettings");
                Run("call", "-", "set_Address", "$a");
            }
            Assert.Equal(new[] { "127.0.0.1", "0.0.0.0", "127.0.0.32" }, new[] { "D1", "D2", "C1" }.Select(d => OfflineCyclicEngineTests.LinkDevice(d).RtInterfaceAddress.ToString()));
        }

        /// <summary>A section is an object of its own below the network (as the network editor adds one); the links
        /// made in it name it as their section, and removing it removes them, not the other sections' links.</summary>
        [Fact]
        public void RemovingASectionRemovesItsLinks()
        {
            OfflineCyclicEngineTests.Project(true);
            Run("create", "1724BED7-B347-4A13-9402-4C0C3CB2BEA3", "Network", "Fast");
            ICyclicLink publisher = CyclicSysInstances.LinkManager.CreatePublisher(OfflineCyclicEngineTests.LinkDevice("D1"), 9, LinkType.NonSynchronous, 10000, 2, Guid("Network/Fast"));
            CyclicSysInstances.LinkManager.CreateSubscriber(OfflineCyclicEngineTests.LinkDevice("D3"), publisher);
            Assert.Equal("Fast", FenveZa.OfflineCyclicData.Utils.CyclicLinkHelper.GetSection(publisher).MetaObject.Name);
            SystemInstances.ObjectMgr.RemoveObject(HostRunner.Program.Project, Guid("Network/Fast"));
            Assert.Empty(CyclicSysInstances.LinkManager.GetReadOnlyLinks(9));
            Assert.Equal(5, CyclicSysInstances.LinkManager.GetReadOnlyLinks().Count());
        }

        /// <summary>A publisher made through the runner's call on a link device not enabled yet: the link manager's handler
        /// opens the device for itself and enables it, and the link is made.</summary>
        [Fact]
        public void APublisherCalledOnALinkDeviceNotEnabledYetEnablesIt()
        {
            OfflineCyclicEngineTests.Project(false);
            Run("create", "1724BED7-B347-4A13-9402-4C0C3CB2BEA3", "Network", "Fast");
            Assert.False(OfflineCyclicEngineTests.LinkDevice("D1").Enabled);
            Run("call", "$lm=FenveZa.OfflineCyclicData.CyclicSysInstances", "LinkManager");
            Run("call", "$lm", "CreatePublisher", "D1/RT", "9", "NonSynchronous", "10000", "2", "Network/Fast");
            Assert.True(OfflineCyclicEngineTests.LinkDevice("D1").Enabled);
            Assert.Single(CyclicSysInstances.LinkManager.GetReadOnlyLinks(9));
        }

        /// <summary>The script driver scans each I/O coupler's modules (the repository describes them by their module
        /// id) and populates the coupler with them; a device of another profile gives none.</summary>
        [Fact]
        public void ScriptsScanTheCouplersModulesAndPopulateTheCoupler()
        {
            string output = RunCouplers(string.Empty, out int exitCode);
            Assert.Equal(0, exitCode);
            string[] lines = output.Split('\n').Select(l => l.Trim()).ToArray();
            Assert.Contains("C1 scanned: [[1, 'Analog slice'], [2, 'Analog slice']]", lines);
            Assert.Contains("C2 scanned: []", lines);
            Assert.Contains("C1 modules: [('Analog slice', ['Analog', 'Input'], 4), ('Analog slice_1', ['Analog', 'Input'], 4)]", lines);
        }

        /// <summary>With the option on, a new project gets the real-time network; with it off, none.</summary>
        [Fact]
        public void ANewProjectGetsItsNetworkWhenTheOptionIsOn()
        {
            SystemInstances.Engine.Projects.PrimaryProject?.Close();
            FenveZa.OfflineCyclicData.Options.OptionManager.SetCreateNetworkOnNewProject(true);
            try
            {
                Run("new-project", "Networked");
                Assert.Equal("Realtime Link", HostRunner.Program.Find("Realtime Link").Name);
            }
            finally
            {
                FenveZa.OfflineCyclicData.Options.OptionManager.SetCreateNetworkOnNewProject(false);
            }
            Run("new-project", "Plain");
            Assert.Throws<ArgumentException>(() => HostRunner.Program.Find("Realtime Link"));
        }

        /// <summary>The couplers C1 and C2 (couplers.xml) with link devices, C1 populated by a scan (scan.py), then the words given.</summary>
        private static string RunCouplers(string words, out int exitCode)
        {
            Environment.SetEnvironmentVariable("COMMS_NETWORK", OfflineCyclicEngineTests.Data("couplers.xml"));
            try
            {
                return HostFixture.RunProgram("call FenveZa.OfflineCyclicData.Options.OptionManager SetCreateNetworkOnNewProject false + new-project P"
                    + string.Concat(new[] { "coupler", "slice", "drive" }.Select(f => " + import-device-description - \"" + OfflineCyclicEngineTests.Data(f + ".devdesc.xml") + "\""))
                    + string.Concat(new[] { 1, 2 }.Select(i => $" + add-object 7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6 - C{i} 42002 \"1060 2002\" 1.0.0.0 + add-object CF679ACA-5A77-4A95-A9A8-BDB00C8BBA54 C{i} RT"
                        + $" + call $a{i}=08E5A365-A897-4653-BB01-31E3CBFF41D1 SetAddress 127.0.0.2{i} + call /C{i} get_CommunicationSettings + call - set_Address $a{i}"))
                    + " + run-script \"" + OfflineCyclicEngineTests.Data("scan.py") + "\"" + words, out exitCode);
            }
            finally
            {
                Environment.SetEnvironmentVariable("COMMS_NETWORK", null);
            }
        }

        /// <summary>A coupler's new link takes the coupler's status word and its first input module's channels as IEC
        /// object mappings (the script link's AddDefaultIecObjectMappings; the second module finds no free mappings left);
        /// renaming a coupler module renames the link mappings that belong to it.</summary>
        [Fact]
        public void ACouplersLinkMapsItsModulesAndRenamingAModuleRenamesItsMappings()
        {
            string script = " + run-script \"" + OfflineCyclicEngineTests.Data("module-mapping.py") + "\"";
            string output = RunCouplers($" + add-object 7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6 - D1 4096 \"1060 0313\" 1.0.0.0 + add-object CF679ACA-5A77-4A95-A9A8-BDB00C8BBA54 D1 RT{script} own"
                + $" + refactor rename-object \"C1/Analog slice\" AI1{script}", out int exitCode);
            Assert.Equal(0, exitCode);
            string[] lines = output.Split('\n').Select(l => l.Trim()).ToArray();
            string[] mappings = lines.Where(l => l.StartsWith("Publish_Cyclic_ID9")).ToArray();
            Assert.Equal(2, mappings.Length);
            Assert.EndsWith("['Analog slice.Input1', 'StatusWord', 'Analog slice_Channel0', 'Analog slice_Channel1', 'Analog slice_Channel2', 'Analog slice_Channel3']", mappings[0]);
            Assert.Contains("'AI1.Input1'", mappings[1]);
            Assert.DoesNotContain("Analog slice", mappings[1]);
        }

        /// <summary>A second link from a coupler maps only the modules that no other link maps yet.</summary>
        [Fact]
        public void ASecondLinkFromACouplerMapsOnlyTheModulesLeftOver()
        {
            string output = RunCouplers(" + add-object 7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6 - D1 4096 \"1060 0313\" 1.0.0.0 + add-object CF679ACA-5A77-4A95-A9A8-BDB00C8BBA54 D1 RT"
                + " + run-script \"" + OfflineCyclicEngineTests.Data("coupler-links.py") + "\" + run-script \"" + OfflineCyclicEngineTests.Data("module-mapping.py") + "\"", out int exitCode);
            Assert.Equal(0, exitCode);
            string[] lines = output.Split('\n').Select(l => l.Trim()).ToArray();
            Assert.Contains("'Analog slice_Channel0'", Assert.Single(lines, l => l.StartsWith("Publish_Cyclic_ID9 ")));
            Assert.DoesNotContain("'Analog slice_Channel0'", Assert.Single(lines, l => l.StartsWith("Publish_Cyclic_ID10 ")));
        }

        /// <summary>A task of a drive's application opens in 016's task editor, the one its selector leaves; a task
        /// pasted into the task configuration that has it is refused.</summary>
        [Fact]
        public void ATaskOpensInTheTaskEditorAndIsNotPastedTwice()
        {
            const string Tasks = "Drive/Plc Logic/Application/TaskConfiguration";
            SystemInstances.Engine.Projects.PrimaryProject?.Close();
            _3S.ElreVia.Core.Views.IEditorView view = null;
            try
            {
                Run("new-project", "Tasks");
                Run("import-device-description", "-", System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(OfflineCyclicJobsTests).Assembly.Location), "ApplicationsProgrammingData", "drive.devdesc.xml"));
                Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "Drive", "4096", "1060 0205", "1.0.0.0");
                Run("add-object", "22D01865-843E-472E-9021-00B99C576FA4", Tasks, "Clock");
                view = HostRunner.HostVerbs.OpenEditor(Tasks + "/Clock:DupTaskObject", out _3S.ElreVia.Core.Views.IEditorViewFactory factory);
                Assert.IsType<FenveZa.Elrevia.Plugins.ApplicationsProgramming.Tasks.CTTaskObjectEditor>(view);
                Assert.Equal("Clock", view.Caption);
                Exception refused = Assert.ThrowsAny<Exception>(() => HostRunner.Program.Run("paste", Tasks + "/Clock:DupTaskObject", Tasks, "Clock2"));
                Assert.Equal("Task objects can not be copied and pasted.", refused.Message);
            }
            finally
            {
                if (view != null)
                    SystemInstances.Engine.Frame.CloseView(view);
                SystemInstances.Engine.Frame = null;
            }
        }
    }
}
