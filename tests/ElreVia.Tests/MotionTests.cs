/*
 * Exercises the motion manager, axis cloning, remote axis controller and axis monitor features
 * through the host runner. Each test builds a fresh project with Run verbs, installs device
 * descriptions written to temporary XML files, and then checks object trees, generated code,
 * dialog results or the values that monitors and editors show. Communication goes to a network
 * description named by the COMMS_NETWORK environment variable, which tests set for their own
 * duration and restore in finally blocks. Writes are read back from the shared Written log.
 * Because the project, engine frame, device repository and environment are process-wide, the class
 * joins the Host collection, and xUnit therefore runs it one test at a time with the other Host
 * tests.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.DeviceObject;
using FenveZa.CommsServer;
using FenveZa.MachineControlStudio.PLCopenAxisMonitor.MonitorObjects;
using FenveZa.MachineControlStudio.PLCopenAxisMonitoring;
using FenveZa.MotionManager.Common;
using FenveZa.MotionManager.UI;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>Parts 022, 034, 054 and 058: the motion manager, PLCopen axis support and the axis monitor.</summary>
    [Collection("Host")]
    public class MotionTests
    {
        /// <summary>
        /// Factory ids handed to add-object: the first builds a device from an installed
        /// description given by type, id and version, the second builds the motion manager object
        /// below an axis.
        /// </summary>
        private const string DeviceFactory = "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6";
        private const string MotionManagerFactory = "ACF53AAB-5D84-4D06-8798-215341388F61";

        /// <summary>
        /// Splits the arguments into a verb and its parameters. A failed verb shows either as a
        /// false result or as an InvalidOperationException from the runner, and each test asserts
        /// on whichever the verb gives.
        /// </summary>
        private static bool Run(params string[] a) => HostRunner.Program.Run(a[0], a.Skip(1).ToArray());

        /// <summary>
        /// Resolves a project path such as "PLC/Axis1" to its object guid and reads that object
        /// from the current project. Find's result is used directly, so the path must exist, and
        /// the cast throws when the path names something other than a device.
        /// </summary>
        private static IDeviceObject Device(string path) =>
            (IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(HostRunner.Program.Project, HostRunner.Program.Find(path).ObjectGuid).Object;

        /// <summary>Installs a description of the device type with the connector's parameters (id, name, default).</summary>
        private static void Describe(int type, params (long Id, string Name, string Value)[] parameters)
        {
            string file = Path.Combine(Path.GetTempPath(), "motion" + Guid.NewGuid().ToString("N") + ".devdesc.xml");
            File.WriteAllText(file, $@"<DeviceDescription><Device><DeviceIdentification Type=""{type}"" Id=""1060 0001"" Version=""1.8.0.0"" />
<DeviceInfo Name=""Axis {type}"" Vendor=""Example"" /><Connector ModuleType=""{type}"" Interface=""FenveZa.PLCopen.AxisPool"" Role=""Child"" ConnectorId=""0"">"
                + string.Concat(parameters.Select(p => $@"<Parameter Id=""{p.Id}"" Type=""std:STRING"" Name=""{p.Name}""><Default>{p.Value}</Default></Parameter>"))
                + "</Connector></Device></DeviceDescription>");
            // Each tuple becomes a string parameter whose default is the given value, e.g.
            // (450000002, "DecimalPlaces", "3") gives a default of 3. The import has read the file
            // by the time it returns, which is why the file can be deleted right after.
            Assert.True(Run("import-device-description", "-", file));
            File.Delete(file);
        }

        [Fact]
        public void MotionManagerControlSendsTheStopWordAndTriggerToItsDriveOnly()
        {
            string network = Path.Combine(Path.GetTempPath(), "motion" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(network, @"<Network><Device Address=""127.0.0.7"" Name=""Drive"" Kind=""Drive"" /></Network>");
            // The previous value is kept so the finally block can put it back for the other Host
            // tests.
            string old = Environment.GetEnvironmentVariable("COMMS_NETWORK");
            Environment.SetEnvironmentVariable("COMMS_NETWORK", network);
            try
            {
                var drive = CommsAddress.CreateIPAddress("127.0.0.7");
                var absent = CommsAddress.CreateIPAddress("127.0.0.8");
                // The first control addresses axis 2 on the listed drive and the second addresses
                // axis 3 on the absent address. The using blocks dispose both controls even when
                // an assertion fails.
                using (var control = new MotionManagerControl(2, 0, Protocol.EthernetProtocol(), drive, null, true, false))
                using (var other = new MotionManagerControl(3, 0, Protocol.EthernetProtocol(), absent, null, true, false))
                {
                    int executed = 0;
                    // The first control counts the commands that ran. Cancelling Stop in the
                    // second control's Executing handler is what must keep its StopMotion from
                    // writing anything.
                    control.MotionManagerCommandExecuted += (s, e) => executed++;
                    other.MotionManagerCommandExecuting += (s, e) => e.Cancel = e.Command == MotionManagerCommand.Stop;
                    // Communication is enabled before StopMotion is issued, and the matching
                    // EnableControl(false) calls stop it again before the log is checked.
                    control.EnableControl(true);
                    other.EnableControl(true);
                    control.StopMotion();
                    other.StopMotion();
                    var watch = Stopwatch.StartNew();
                    // Application.DoEvents pumps the message loop so the asynchronous writes can
                    // complete. The loop ends once four writes to the drive are logged or after
                    // five seconds; if fewer arrived, the assertion below fails.
                    while (Written(drive).Length < 4 && watch.ElapsedMilliseconds < 5000)
                        Application.DoEvents();
                    control.EnableControl(false);
                    other.EnableControl(false);

                    // Stop (1) on axis 2: the axis, the command above it, 0xFF in the second byte; then the axis alone; each followed by the trigger.
                    Assert.Equal(new[] { "60.39=65298", "60.38=1", "60.39=2", "60.38=1" }, Written(drive).Take(4).ToArray());
                    // Two executed commands on the first control, against an empty log for the
                    // second address, show that each control acts on its own drive only.
                    Assert.Equal(2, executed);
                    Assert.Empty(Written(absent));
                    Assert.True(MMHelper.IsSelectionParameter("Home_ReferenceMode"));
                }
            }
            finally
            {
                // Restored before the file is deleted, so no later test sees a path to a missing
                // file.
                Environment.SetEnvironmentVariable("COMMS_NETWORK", old);
                File.Delete(network);
            }
        }

        /// <summary>At two decimal places a raw 29 shows as 0.29 and stays 29 (not 28) in the parameter.</summary>
        [Fact]
        public void MotionManagerControlKeepsTheRawValueItShowsAtTwoDecimalPlaces()
        {
            // The last argument, 29, is the raw value. With two decimal places the control divides
            // by 100 for display, and reading the shown 0.29 back must reproduce the stored raw
            // value exactly.
            var speed = new FenveZa.MotionManager.Parameter.MotionManagerParameter("Jog_Speed", 40, 29);
            using (var control = new MotionManagerControl(new[] { speed }, true, false, 2))
            {
                // The editor for a parameter is found by the parameter name plus "_Ctrl",
                // searching nested controls as well.
                Assert.Equal(0.29m, ((NumericUpDown)control.Controls.Find("Jog_Speed_Ctrl", true).Single()).Value);
                Assert.Equal(29, speed.Value);
            }
        }

        /// <summary>
        /// Reads the comms log for one address as "menu.parameter=value" strings in write order.
        /// For example, writing the integer 1 to menu 60, parameter 38 becomes "60.38=1".
        /// </summary>
        private static string[] Written(CommsAddress address)
        {
            // Written is a static log shared with the comms side. The lock is held while ToArray
            // copies the matches, so the filter and projection see one fixed state of the log
            // while the test polls it.
            lock (ASynchronousCommsUser.Written)
                return ASynchronousCommsUser.Written.Where(w => Equals(w.Item1, address))
                    .Select(w => w.Item2.Menu + "." + w.Item2.Parameter + "=" + w.Item3.INTData).ToArray();
        }

        [Fact]
        public void MotionManagerObjectGoesBelowDrivesAndRemoteAxesWithTheDefaults()
        {
            // Each test opens a project with a unique name, so the paths it resolves refer to the
            // objects it creates itself.
            Run("new-project", "Motion" + Guid.NewGuid().ToString("N"));
            // "-" as the parent puts the device at the top of the project; later calls name their
            // parents by path.
            Assert.True(Run("add-object", DeviceFactory, "-", "PLC", "4096", "1000 0001"));
            Assert.True(Run("add-object", DeviceFactory, "PLC", "Axis1", "45000", "1060 0001", "1.8.0.0"));
            Assert.True(Run("add-object", DeviceFactory, "PLC", "Remote", "45003", "1060 0001", "1.8.0.0"));
            // A motion manager is accepted below the type 45000 axis and below the type 45003
            // axis. Adding one below the type 4096 device throws, with a message naming that
            // parent.
            Assert.True(Run("add-object", MotionManagerFactory, "PLC/Axis1", "MM"));
            Assert.True(Run("add-object", MotionManagerFactory, "PLC/Remote", "MM"));
            Assert.Contains("cannot be added below PLC", Assert.Throws<InvalidOperationException>(() => Run("add-object", MotionManagerFactory, "PLC", "MM")).Message);

            var mm = (IMotionManagerObject)SystemInstances.ObjectMgr.GetObjectToRead(HostRunner.Program.Project, HostRunner.Program.Find("PLC/Axis1/MM").ObjectGuid).Object;
            Assert.Equal((int?)MotionManagerHelper.GetDefaultValue("Jog_Speed"), mm.GetMotionManagerValue("Jog_Speed"));
            // Every key in DefaultValues must come back equal to its default on the new object.
            // Counting the matches and comparing the count with the dictionary size checks all
            // keys in one assertion.
            Assert.Equal(MotionManagerHelper.DefaultValues.Count, MotionManagerHelper.DefaultValues.Keys.Count(k => mm.GetMotionManagerValue(k) == MotionManagerHelper.GetDefaultValue(k)));
        }

        [Fact]
        public void RemoteAxisControllerInitialisesWithItsParametersButTheHiddenOnes()
        {
            Run("new-project", "Motion" + Guid.NewGuid().ToString("N"));
            // The controller type 45004 gets three parameters. The one named Hidden must stay out
            // of the generated call, while the other two appear as named arguments.
            Describe(45004, (450040001L, "RuntimeEventTask", "2"), (450040004L, "Hidden", "7"), (450040006L, "AutoEnable", "TRUE"));
            Assert.True(Run("add-object", DeviceFactory, "-", "MCi", "4096", "1060 0001", "1.8.0.0"));
            Assert.True(Run("add-object", DeviceFactory, "MCi", "Ctrl", "45004", "1060 0001", "1.8.0.0"));
            Assert.True(Run("add-object", DeviceFactory, "MCi", "Axis1", "45000", "1060 0001", "1.8.0.0"));
            // The remote axis controller manager is a system instance looked up through the
            // component manager, not one the test builds.
            var manager = _3S.ElreVia.Core.Components.ComponentManager.Singleton.GetSystemInstance<FenveZa.MachineControlStudio.AutoCode.IRemoteAxisControllerManager>();

            // Only the type 45004 device counts as an axis controller; the type 45000 axis under
            // the same parent does not.
            Assert.True(manager.IsAxisController(Device("MCi/Ctrl")));
            Assert.False(manager.IsAxisController(Device("MCi/Axis1")));
            // The block calls Initialise on the device's own name with "name := value" pairs, e.g.
            // "RuntimeEventTask := 2" from the default described above.
            string block = manager.GenerateInitImplementationBlock(Device("MCi/Ctrl"));
            Assert.Contains("Ctrl.Initialise(", block);
            Assert.Contains("RuntimeEventTask := 2", block);
            Assert.Contains("AutoEnable := TRUE", block);
            Assert.DoesNotContain("Hidden", block);
            // A null device gives an empty string rather than an exception.
            Assert.Equal(string.Empty, manager.GenerateInitImplementationBlock(null));
        }

        [Fact]
        public void RemoteAxisControllerInitialiseHasNoLeadingCommaWhenAHiddenParameterComesFirst()
        {
            Run("new-project", "Motion" + Guid.NewGuid().ToString("N"));
            // Hidden is listed first here, so the first emitted argument follows a skipped one;
            // the argument list must still begin at the first parameter that is kept.
            Describe(45004, (450040004L, "Hidden", "7"), (450040001L, "RuntimeEventTask", "2"));
            Assert.True(Run("add-object", DeviceFactory, "-", "MCi", "4096", "1060 0001", "1.8.0.0"));
            Assert.True(Run("add-object", DeviceFactory, "MCi", "Ctrl", "45004", "1060 0001", "1.8.0.0"));
            var manager = _3S.ElreVia.Core.Components.ComponentManager.Singleton.GetSystemInstance<FenveZa.MachineControlStudio.AutoCode.IRemoteAxisControllerManager>();

            // The expected tail shows the layout: the call name, a newline, a tab, the single kept
            // argument and the closing ");", with no comma in front of the argument.
            Assert.EndsWith("Ctrl.Initialise(" + Environment.NewLine + "\tRuntimeEventTask := 2);", manager.GenerateInitImplementationBlock(Device("MCi/Ctrl")));
        }

        [Fact]
        public void ARemoteAxisBringsTheAxisControllerWhichGoesWithTheLastAxisDeleted()
        {
            Run("new-project", "Motion" + Guid.NewGuid().ToString("N"));
            string file = Path.Combine(Path.GetTempPath(), "motion" + Guid.NewGuid().ToString("N") + ".devdesc.xml");
            // The parent's description has an explicit axis pool connector, id 1, whose Additional
            // interface names an axis controller. Along with the axes, the test expects the host
            // to create Axis_Controller in the pool on its own.
            File.WriteAllText(file, @"<DeviceDescription><Device><DeviceIdentification Type=""4096"" Id=""1060 0399"" Version=""1.0.0.0"" /><DeviceInfo Name=""MCi"" Vendor=""Example"" />
<Connector ModuleType=""45000"" Interface=""FenveZa.PLCopen.AxisPool"" Additional=""FenveZa.PLCopen.AxisControllerMCi"" Role=""Parent"" ConnectorId=""1"" Explicit=""true"" /></Device></DeviceDescription>");
            Assert.True(Run("import-device-description", "-", file));
            File.Delete(file);
            // The controller type has a ControllerId that defaults to 0 and a MaxControllerId of
            // 4. The type 45003 remote axis is described with no parameters.
            Describe(45004, (450040000L, "ControllerId", "0"), (450040004L, "MaxControllerId", "4"));
            Describe(45003);
            Assert.True(Run("add-object", DeviceFactory, "-", "MCi", "4096", "1060 0399", "1.0.0.0"));
            // The explicit connector gives the new device an AxisPool child, and both axes are
            // added under it.
            Assert.True(Run("add-object", DeviceFactory, "MCi/AxisPool", "Local", "45000", "1060 0001", "1.8.0.0"));
            Assert.True(Run("add-object", DeviceFactory, "MCi/AxisPool", "Remote", "45003", "1060 0001", "1.8.0.0"));

            var pool = SystemInstances.ObjectMgr.GetObjectToRead(HostRunner.Program.Project, HostRunner.Program.Find("MCi/AxisPool").ObjectGuid);
            // Axis_Controller, which the test never adds, comes first in the pool, followed by the
            // two axes in the order they were added.
            Assert.Equal(new[] { "Axis_Controller", "Local", "Remote" }, pool.SubObjectGuids.Select(g => SystemInstances.ObjectMgr.GetMetaObjectStub(pool.ProjectHandle, g).Name));
            // The controller created this way gets a ControllerId other than its default of 0.
            Assert.NotEqual("0", Device("MCi/AxisPool/Axis_Controller").Connectors.Cast<IConnector>().First().HostParameterSet.GetParameter(450040000L).Value);
            // Opens a view and with it the host frame. The finally block tears both down again, so
            // later tests run without a main frame.
            HostRunner.HostVerbs.OpenView(new Guid("{2C6F1A84-7D3B-4E59-A0C2-91B8E5D47F36}"), out Form form);
            try
            {
                Assert.True(Run("select", "MCi/AxisPool/Axis_Controller"));
                // With only the controller selected, the command is refused, so the controller
                // cannot be removed on its own.
                Assert.Throws<InvalidOperationException>(() => Run("run-command", "C5AAECF0-F55A-4864-871E-4584D1CCC9AF"));
                // Deleting Remote first leaves the controller in place because Local remains.
                // Deleting Local, the last axis, must take the controller with it and leave the
                // pool empty.
                foreach (string axis in new[] { "Remote", "Local" })
                {
                    Assert.NotNull(HostRunner.Program.Find("MCi/AxisPool/Axis_Controller"));
                    Assert.True(Run("select", "MCi/AxisPool/" + axis));
                    Assert.True(Run("run-command", "C5AAECF0-F55A-4864-871E-4584D1CCC9AF"));
                }
                Assert.Empty(SystemInstances.ObjectMgr.GetObjectToRead(HostRunner.Program.Project, pool.ObjectGuid).SubObjectGuids);
            }
            finally
            {
                // Every view is closed before the form, so none stays attached to a closed frame.
                var frame = (_3S.ElreVia.Host.Frame)SystemInstances.Engine.Frame;
                foreach (var view in frame.GetViews())
                    frame.CloseView(view);
                form.Close();
                SystemInstances.Engine.Frame = null;
                // Only the parent's description is removed here; the types described with Describe
                // stay installed.
                Uninstall((4096, "1060 0399", "1.0.0.0"));
            }
        }

        [Fact]
        public void CloneAxisCopiesTheSourceParametersOnlyWithTheSameDecimalPlacesForASubset()
        {
            Run("new-project", "Motion" + Guid.NewGuid().ToString("N"));
            // The described DecimalPlaces default is 3, one more than the 2 passed to
            // CopyParameters below.
            Describe(45000, (450000000L, "Units", "mm"), (450000002L, "DecimalPlaces", "3"));
            Assert.True(Run("add-object", DeviceFactory, "-", "Drive", "4096", "1060 0001", "1.8.0.0"));
            Assert.True(Run("add-object", DeviceFactory, "Drive", "Axis1", "45000", "1060 0001", "1.8.0.0"));
            Assert.True(Run("add-object", DeviceFactory, "Drive", "Axis2", "45000", "1060 0001", "1.8.0.0"));
            var source = Device("Drive/Axis1").Connectors.Cast<IConnector>().First();
            // Only the source's Units changes, so a copy shows up on the target as 'deg' and no
            // copy as the default mm.
            source.HostParameterSet.GetParameter(450000000L).Value = "'deg'";

            // With an empty section list and 2 decimal places against the source's 3, the call
            // returns a non-zero result and an error naming decimal places, and Units on Axis2
            // stays mm.
            Assert.Equal(2, FenveZa.MachineControlStudio.DeviceSupport.PLCopen.CloneAxisSupport.CloneAxisHelper.CopyParameters(source, Device("Drive/Axis2"), new FenveZa.MachineControlStudio.AutoCode.IHostParameterSection[0], 2, out string error));
            Assert.Contains("decimal places", error);
            Assert.Equal("mm", Device("Drive/Axis2").Connectors.Cast<IConnector>().First().HostParameterSet.GetParameter(450000000L).Value);
            // Passing null for both the sections and the decimal places copies without that check,
            // returns 0 and carries 'deg' over.
            Assert.Equal(0, FenveZa.MachineControlStudio.DeviceSupport.PLCopen.CloneAxisSupport.CloneAxisHelper.CopyParameters(source, Device("Drive/Axis2"), null, null, out error));
            Assert.Equal("'deg'", Device("Drive/Axis2").Connectors.Cast<IConnector>().First().HostParameterSet.GetParameter(450000000L).Value);
        }

        [Fact]
        public void UpdatingADriveToOneWithoutPLCopenDeletesItsAxesUnlessTheUserSaysNo()
        {
            Run("new-project", "Motion" + Guid.NewGuid().ToString("N"));
            // Both descriptions share type 43000 and the version and differ only in id, so the
            // update can move the drive from one id to the other.
            foreach (string id in new[] { "1060 0041", "1060 0050" })
            {
                string file = Path.Combine(Path.GetTempPath(), "motion" + Guid.NewGuid().ToString("N") + ".devdesc.xml");
                File.WriteAllText(file, $@"<DeviceDescription><Device><DeviceIdentification Type=""43000"" Id=""{id}"" Version=""1.0.0.0"" /><DeviceInfo Name=""Drive"" Vendor=""Example"" />
<Connector ModuleType=""45000"" Interface=""FenveZa.PLCopen.AxisPool"" Role=""Parent"" ConnectorId=""1"" Explicit=""true"" /></Device></DeviceDescription>");
                Assert.True(Run("import-device-description", "-", file));
                File.Delete(file);
            }
            Assert.True(Run("add-object", DeviceFactory, "-", "Drive", "43000", "1060 0041", "1.0.0.0"));
            Assert.True(Run("add-object", DeviceFactory, "Drive/AxisPool", "Axis1", "45000", "1060 0001", "1.8.0.0"));
            Assert.True(Run("add-object", DeviceFactory, "Drive/AxisPool", "Axis2", "45000", "1060 0001", "1.8.0.0"));
            // The arguments are the project handle, the target type, id and version, and "{Drive}"
            // for the device. The same array is reused for both runs.
            string[] update = { "run-command", "361C88A2-559E-4893-9FC5-C2FC635DCBC4", HostRunner.Program.Project.ToString(), "43000", "1060 0050", "1.0.0.0", "{Drive}" };
            // SaveDialog is reached by reflection from its assembly-qualified name. Calling it
            // with true and No sets the answer to the dialog with this guid, so the update meets
            // that answer without a prompt appearing.
            var hidden = Type.GetType("FenveZa.Elrevia.Customisation.MessageDialogs.MessageDialogOptionHelper, FenveZa.Elrevia.Customisation").GetMethod("SaveDialog");
            var dialog = new Guid("{44A4D0A6-CEA7-4469-A902-6BB265A06DF2}");
            hidden.Invoke(null, new object[] { dialog, true, FenveZa.Elrevia.Customisation.MessageDialogs.MessageDialogResult.No });
            try
            {
                // With the answer No, the update throws, and the drive keeps its old id and both
                // axes.
                Assert.Throws<InvalidOperationException>(() => Run(update));
            }
            finally
            {
                // The answer is reset with false and None in finally, so the second run below and
                // later tests meet no preset answer.
                hidden.Invoke(null, new object[] { dialog, false, FenveZa.Elrevia.Customisation.MessageDialogs.MessageDialogResult.None });
                SystemInstances.Engine.Frame = null;
            }
            Assert.Equal("1060 0041", Device("Drive").DeviceIdentification.Id);
            Assert.NotNull(HostRunner.Program.Find("Drive/AxisPool/Axis2"));

            // Run again without the preset answer, the update succeeds, gives the drive the new id
            // and deletes the axes from its pool.
            Assert.True(Run(update));
            // The host's command run made the main frame: the tests run without one.
            SystemInstances.Engine.Frame = null;
            Assert.Equal("1060 0050", Device("Drive").DeviceIdentification.Id);
            Assert.Empty(SystemInstances.ObjectMgr.GetObjectToRead(HostRunner.Program.Project, HostRunner.Program.Find("Drive/AxisPool").ObjectGuid).SubObjectGuids);
            Uninstall((43000, "1060 0041", "1.0.0.0"), (43000, "1060 0050", "1.0.0.0"));
        }

        /// <summary>Other tests look descriptions up by id and version: those installed here leave the repository again.</summary>
        private static void Uninstall(params (int Type, string Id, string Version)[] identifications)
        {
            var repository = _3S.ElreVia.Host.DeviceRepository.Instance;
            // Each identification is rebuilt from type, id and version and removed from the first
            // repository source.
            foreach (var i in identifications)
                repository.RemoveDevice(repository.CreateDeviceIdentification(i.Type, i.Id, i.Version), repository.Sources[0]);
        }

        [Fact]
        public void DetailedMonitorSavesTheEditedMotionManagerValuesIntoTheAxisObjectWhereTheDriveHasAnAddress()
        {
            Run("new-project", "Motion" + Guid.NewGuid().ToString("N"));
            // Two decimal places put the motion manager editor on a scale of 100: a raw value r
            // shows as r/100.
            Describe(45000, (450000002L, "DecimalPlaces", "2"));
            Assert.True(Run("add-object", DeviceFactory, "-", "MCi", "4096", "1060 0001", "1.8.0.0"));
            Assert.True(Run("add-object", DeviceFactory, "MCi", "Local", "45000", "1060 0001", "1.8.0.0"));
            Assert.True(Run("add-object", MotionManagerFactory, "MCi/Local", "MM"));
            // Finds the editor by control name anywhere inside the monitor. It returns null when
            // there is none and throws if more than one matches.
            MotionManagerControl Editor(FenveZa.MachineControlStudio.PLCopenAxisMonitor.Controls.DetailedDeviceMonitor m) =>
                m.Controls.Find("MotionManagerControl", true).OfType<MotionManagerControl>().SingleOrDefault();

            // Without a communication address the monitor has no motion manager.
            using (var monitor = new FenveZa.MachineControlStudio.PLCopenAxisMonitor.Controls.DetailedDeviceMonitor(
                new MonitoringSelection(Device("MCi"), HostRunner.Program.Find("MCi/Local").ObjectGuid).SelectedAxisDevice, false))
                Assert.Null(Editor(monitor));

            Assert.True(Run("call", "$address=08E5A365-A897-4653-BB01-31E3CBFF41D1", "SetAddress", "127.0.0.9"));
            Assert.True(Run("call", "/MCi", "get_CommunicationSettings"));
            Assert.True(Run("call", "-", "set_Address", "$address"));
            using (var monitor = new FenveZa.MachineControlStudio.PLCopenAxisMonitor.Controls.DetailedDeviceMonitor(
                new MonitoringSelection(Device("MCi"), HostRunner.Program.Find("MCi/Local").ObjectGuid).SelectedAxisDevice, false))
            {
                MotionManagerControl editor = Editor(monitor);
                try
                {
                    // The shown 166.67 is Jog_Speed's raw value divided by 100, by the same scale
                    // under which a raw 29 shows as 0.29.
                    Assert.Equal(166.67m, ((NumericUpDown)editor.Controls.Find("Jog_Speed_Ctrl", true).Single()).Value);
                    ((NumericUpDown)editor.Controls.Find("Jog_Speed_Ctrl", true).Single()).Value = 2m;
                    // Entering 2 and saving stores 2 × 100 = 200 as the raw value in the motion
                    // manager object.
                    monitor.Save();
                }
                finally
                {
                    // Disabling the editor in finally stops its communication before the monitor
                    // is disposed, even when an assertion above fails.
                    editor.EnableControl(false);
                }
            }
            var mm = (IMotionManagerObject)SystemInstances.ObjectMgr.GetObjectToRead(HostRunner.Program.Project, HostRunner.Program.Find("MCi/Local/MM").ObjectGuid).Object;
            Assert.Equal(200, mm.GetMotionManagerValue("Jog_Speed"));
            // Only the edited value changes; Jog_Accel keeps its default.
            Assert.Equal(MotionManagerHelper.GetDefaultValue("Jog_Accel"), mm.GetMotionManagerValue("Jog_Accel"));
        }

        [Fact]
        public void DetailedMonitorWritesTheDefaultOfAValueTheAxisObjectLacks()
        {
            Run("new-project", "Motion" + Guid.NewGuid().ToString("N"));
            Assert.True(Run("add-object", DeviceFactory, "-", "MCi", "4096", "1060 0001", "1.8.0.0"));
            Assert.True(Run("add-object", DeviceFactory, "MCi", "Local", "45000", "1060 0001", "1.8.0.0"));
            Assert.True(Run("add-object", MotionManagerFactory, "MCi/Local", "MM"));
            Assert.True(Run("call", "$address=08E5A365-A897-4653-BB01-31E3CBFF41D1", "SetAddress", "127.0.0.9"));
            Assert.True(Run("call", "/MCi", "get_CommunicationSettings"));
            Assert.True(Run("call", "-", "set_Address", "$address"));
            Guid mmGuid = HostRunner.Program.Find("MCi/Local/MM").ObjectGuid;
            // The removal is made on the object obtained for modification, and SetObject writes
            // that object back to the project before the monitor reads it.
            var toModify = SystemInstances.ObjectMgr.GetObjectToModify(HostRunner.Program.Project, mmGuid);
            ((IMotionManagerObject)toModify.Object).MotionManagerValues.Remove("Jog_Accel");
            SystemInstances.ObjectMgr.SetObject(toModify, true, null);

            // Building the monitor alone must restore the missing value. The editor is disabled at
            // once, since nothing is edited.
            using (var monitor = new FenveZa.MachineControlStudio.PLCopenAxisMonitor.Controls.DetailedDeviceMonitor(
                new MonitoringSelection(Device("MCi"), HostRunner.Program.Find("MCi/Local").ObjectGuid).SelectedAxisDevice, false))
                monitor.Controls.Find("MotionManagerControl", true).OfType<MotionManagerControl>().Single().EnableControl(false);
            // A fresh read of the stored object shows the value that was written back.
            var mm = (IMotionManagerObject)SystemInstances.ObjectMgr.GetObjectToRead(HostRunner.Program.Project, mmGuid).Object;
            Assert.Equal(MotionManagerHelper.GetDefaultValue("Jog_Accel"), mm.GetMotionManagerValue("Jog_Accel"));
        }

        [Fact]
        public void AxisMonitorReadsTheAxisParametersOfAnMciNewerThan1Point6Only()
        {
            string network = Path.Combine(Path.GetTempPath(), "motion" + Guid.NewGuid().ToString("N") + ".xml");
            // The drive answers menu 61, parameter 12 with 1500; asking it for 61.99 gives a
            // does-not-exist status below.
            File.WriteAllText(network, @"<Network><Device Address=""127.0.0.7"" Name=""MCi"" Kind=""Drive""><Parameter Menu=""61"" Number=""12"" Value=""1500""/></Device></Network>");
            string old = Environment.GetEnvironmentVariable("COMMS_NETWORK");
            Environment.SetEnvironmentVariable("COMMS_NETWORK", network);
            try
            {
                Run("new-project", "Motion" + Guid.NewGuid().ToString("N"));
                // One address object is made and shared, so both devices point at 127.0.0.7.
                Assert.True(Run("call", "$address=08E5A365-A897-4653-BB01-31E3CBFF41D1", "SetAddress", "127.0.0.7"));
                foreach (string id in new[] { "1060 0313", "1060 0310" })
                {
                    // id.Substring(5) keeps the part after "1060 ", so "1060 0313" gives a device
                    // name ending in 0313 and "1060 0310" one ending in 0310.
                    Assert.True(Run("add-object", DeviceFactory, "-", "MCi" + id.Substring(5), "4096", id, "1.8.0.0"));
                    Assert.True(Run("add-object", DeviceFactory, "MCi" + id.Substring(5), "Local", "45000", "1060 0001", "1.8.0.0"));
                    Assert.True(Run("call", "/MCi" + id.Substring(5), "get_CommunicationSettings"));
                    Assert.True(Run("call", "-", "set_Address", "$address"));
                }

                // The device with id 0313 gets a parameter manager that lists menu 61 and reads
                // the drive's value through it.
                using (var manager = new PLCopenParameterManager(new MonitoringSelection(Device("MCi0313"), HostRunner.Program.Find("MCi0313/Local").ObjectGuid)))
                {
                    Assert.Contains(manager.Parameters, p => p.MenuNumber == 61);
                    Assert.Equal(1500, manager.ParameterManager.ReadValue(61, 12).ValueAndStatus.Value.INTData);
                    Assert.Equal(T_PARAMETER_ACCESS_STATUS.PAS_DOES_NOT_EXIST, manager.ParameterManager.ReadValue(61, 99).ValueAndStatus.Status);
                }
                // An MCi200 (firmware up to 1.6) is not monitored.
                using (var manager = new PLCopenParameterManager(new MonitoringSelection(Device("MCi0310"), HostRunner.Program.Find("MCi0310/Local").ObjectGuid)))
                    Assert.Null(manager.ParameterManager);
            }
            finally
            {
                Environment.SetEnvironmentVariable("COMMS_NETWORK", old);
                File.Delete(network);
            }
        }

        [Fact]
        public void AxisMonitorSelectionTakesTheAxisScalingFromItsHostParameters()
        {
            Run("new-project", "Motion" + Guid.NewGuid().ToString("N"));
            Describe(45000, (450000000L, "Units", "mm"), (450000002L, "DecimalPlaces", "3"));
            // Units of deg against mm let the assertions tell which description a selection read.
            Describe(45003, (450000000L, "Units", "deg"), (450000002L, "DecimalPlaces", "two"));
            Assert.True(Run("add-object", DeviceFactory, "-", "MCi", "4096", "1060 0001", "1.8.0.0"));
            Assert.True(Run("add-object", DeviceFactory, "MCi", "Local", "45000", "1060 0001", "1.8.0.0"));
            Assert.True(Run("add-object", DeviceFactory, "MCi", "Remote", "45003", "1060 0001", "1.8.0.0"));

            // SelectedAxisDevice is null where an axis cannot be monitored. For the type 45000
            // axis it is a local axis with the described scaling.
            var local = new MonitoringSelection(Device("MCi"), HostRunner.Program.Find("MCi/Local").ObjectGuid).SelectedAxisDevice;
            Assert.Equal(MonitoredPLCopenDeviceType.LocalAxis, local.DeviceType);
            Assert.Equal(3, local.UserValues.DecimalPlaces);
            Assert.Equal("mm", local.UserValues.UserUnits);
            // A remote axis is monitored only where the MCi has an axis controller.
            Assert.Null(new MonitoringSelection(Device("MCi"), HostRunner.Program.Find("MCi/Remote").ObjectGuid).SelectedAxisDevice);
            // Adding the type 45004 controller to the parent is what makes the remote axis
            // selectable.
            Assert.True(Run("add-object", DeviceFactory, "MCi", "Ctrl", "45004", "1060 0001", "1.8.0.0"));
            // Decimal places that are no number: none.
            var remote = new MonitoringSelection(Device("MCi"), HostRunner.Program.Find("MCi/Remote").ObjectGuid).SelectedAxisDevice;
            Assert.Equal(MonitoredPLCopenDeviceType.RemoteAxis, remote.DeviceType);
            Assert.Equal(0, remote.UserValues.DecimalPlaces);
            Assert.Equal("deg", remote.UserValues.UserUnits);
        }

        /// <summary>Two motion managers in windows of their own (no main window): the user clicks Stop in the one opened last.</summary>
        [Fact]
        public void TheRunnerClicksInTheLastOfTwoWindows()
        {
            // The script chains runner commands separated by " + ": it makes a protocol $p and an
            // address $a, opens a control in a window named First, then a second control kept as
            // $mm in a window named Second, enables only $mm and clicks its Stop button.
            string output = HostFixture.RunProgram("call $p=FenveZa.CommsServer.Protocol EthernetProtocol + call $a=FenveZa.CommsServer.CommsAddress CreateIPAddress 127.0.0.53"
                + " + call FenveZa.MotionManager.UI.MotionManagerControl new 2 2 $p $a null true false + window First"
                + " + call $mm=FenveZa.MotionManager.UI.MotionManagerControl new 3 2 $p $a null true false + window Second + call $mm EnableControl true + click buttonMoveStop", out int exitCode);
            // Exit code 0 shows the whole script ran, and the output names the window where the
            // click landed.
            Assert.Equal(0, exitCode);
            Assert.Contains("clicked buttonMoveStop in Second", output);
        }

        [Fact]
        public void BasicMonitorsShowTheDriveValuesWhereTheMciAnswersAndANoCommsStatusWhereItDoesNot()
        {
            // Each Parameter gives a menu, a number and the value the drive answers; only the
            // first one states a Type.
            const string values = @"<Parameter Menu=""1"" Number=""3"" Value=""2"" Type=""uint""/><Parameter Menu=""60"" Number=""0"" Value=""3""/><Parameter Menu=""61"" Number=""4"" Value=""8""/><Parameter Menu=""61"" Number=""21"" Value=""500""/>";
            string network = Path.Combine(Path.GetTempPath(), "motion" + Guid.NewGuid().ToString("N") + ".xml");
            // The drive at one address of the network stand-in; none at the other (no ping is sent at either: the device
            // address has no interface address).
            File.WriteAllText(network, $@"<Network><Device Address=""127.0.0.7"" Kind=""Drive"">{values}</Device></Network>");
            string old = Environment.GetEnvironmentVariable("COMMS_NETWORK");
            Environment.SetEnvironmentVariable("COMMS_NETWORK", network);
            try
            {
                foreach (var (address, expected) in new[] { ("127.0.0.7", PLCopenMonitorStatus.Info), ("127.0.0.52", PLCopenMonitorStatus.CommsError) })
                {
                    Run("new-project", "Motion" + Guid.NewGuid().ToString("N"));
                    Assert.True(Run("add-object", DeviceFactory, "-", "MCi", "4096", "1060 0313", "1.8.0.0"));
                    Assert.True(Run("add-object", DeviceFactory, "MCi", "Ctrl", "45004", "1060 0001", "1.8.0.0"));
                    Assert.True(Run("add-object", DeviceFactory, "MCi", "Local", "45000", "1060 0001", "1.8.0.0"));
                    Assert.True(Run("call", "$address=08E5A365-A897-4653-BB01-31E3CBFF41D1", "SetAddress", address));
                    Assert.True(Run("call", "/MCi", "get_CommunicationSettings"));
                    Assert.True(Run("call", "-", "set_Address", "$address"));
                    // The container sits on a shown form before monitoring starts, and disposing
                    // the form at the end of the using block disposes the container with it.
                    var container = new FenveZa.MachineControlStudio.PLCopenAxisMonitor.Controls.MonitorItemsContainer();
                    using (var form = new Form { Controls = { container } })
                    {
                        form.Show();
                        // Monitoring the whole parent yields one monitor per item below it, two
                        // here, each of which reports a DeviceStatus.
                        container.UpdateMonitorsFull(true, new MonitoringSelection(Device("MCi")));
                        var monitors = container.Controls[0].Controls.Cast<FenveZa.MachineControlStudio.PLCopenAxisMonitor.Controls.BaseMonitorControl>().ToArray();
                        var watch = Stopwatch.StartNew();
                        // The wait ends early once every monitor shows the expected status, and
                        // otherwise after five seconds. The statuses are copied before
                        // StopMonitoring, so stopping cannot change what is checked.
                        while (monitors.Any(m => m.DeviceStatus != expected) && watch.ElapsedMilliseconds < 5000)
                            Application.DoEvents();
                        var shown = monitors.Select(m => m.DeviceStatus).ToArray();
                        container.StopMonitoring();
                        Assert.Equal(new[] { expected, expected }, shown);
                    }
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("COMMS_NETWORK", old);
                File.Delete(network);
            }
        }

        /// <summary>Monitors the MCi's selection (collection or one axis) at each address, one after another, against the network stand-in's
        /// drive at the first (none at the others), and reads the labels named.</summary>
        private static string[][] Monitor(string parameters, bool collection, string[] addresses, string change, params string[] labels)
        {
            string network = Path.Combine(Path.GetTempPath(), "motion" + Guid.NewGuid().ToString("N") + ".xml");
            // Only the first address gets a drive in the network; the others have no device, so
            // monitors there get no answer.
            File.WriteAllText(network, "<Network>" + string.Concat(addresses.Take(1).Select(a => $@"<Device Address=""{a}"" Kind=""Drive"">{parameters}</Device>")) + "</Network>");
            string old = Environment.GetEnvironmentVariable("COMMS_NETWORK");
            Environment.SetEnvironmentVariable("COMMS_NETWORK", network);
            try
            {
                // Each address gets its own project, built as in the test above. ToArray runs the
                // Select before the finally block restores the environment; a lazy query would
                // instead run after the variable was reset.
                return addresses.Select(address =>
                {
                    Run("new-project", "Motion" + Guid.NewGuid().ToString("N"));
                    Assert.True(Run("add-object", DeviceFactory, "-", "MCi", "4096", "1060 0313", "1.8.0.0"));
                    Assert.True(Run("add-object", DeviceFactory, "MCi", "Ctrl", "45004", "1060 0001", "1.8.0.0"));
                    Assert.True(Run("add-object", DeviceFactory, "MCi", "Local", "45000", "1060 0001", "1.8.0.0"));
                    Assert.True(Run("call", "$address=08E5A365-A897-4653-BB01-31E3CBFF41D1", "SetAddress", address));
                    Assert.True(Run("call", "/MCi", "get_CommunicationSettings"));
                    Assert.True(Run("call", "-", "set_Address", "$address"));
                    Guid axis = HostRunner.Program.Find("MCi/Local").ObjectGuid;
                    var container = new FenveZa.MachineControlStudio.PLCopenAxisMonitor.Controls.MonitorItemsContainer();
                    using (var form = new Form { Controls = { container } })
                    {
                        form.Show();
                        // A collection selection monitors everything under the parent; otherwise
                        // only the Local axis is monitored.
                        container.UpdateMonitorsFull(true, collection ? new MonitoringSelection(Device("MCi")) : new MonitoringSelection(Device("MCi"), axis));
                        // A label name may match several controls anywhere in the container, and
                        // their texts are joined with "|". For example, two labelDeviceName
                        // controls give "Controller Status|Spindle".
                        string[] Read() => labels.Select(l => string.Join("|", container.Controls.Find(l, true).Select(c => c.Text))).ToArray();
                        var watch = Stopwatch.StartNew();
                        string[] shown = Read();
                        // The clock is the loop's only exit: it pumps messages for the full five
                        // seconds and reads the labels each time, so the values have settled
                        // however quickly they arrived.
                        for (; watch.ElapsedMilliseconds < 5000; shown = Read())
                            Application.DoEvents();
                        if (change != null)
                            container.UpdateMonitorsProperty(MonitoringUpdate.Name, axis, change);
                        shown = Read();
                        container.StopMonitoring();
                        // Every editor found in the container is disabled, so its communication
                        // stops before the form is disposed.
                        foreach (var editor in container.Controls.Find("MotionManagerControl", true).OfType<MotionManagerControl>())
                            editor.EnableControl(false);
                        return shown;
                    }
                }).ToArray();
            }
            finally
            {
                Environment.SetEnvironmentVariable("COMMS_NETWORK", old);
                File.Delete(network);
            }
        }

        [Fact]
        public void ControllerMonitorShowsTheControllerStateOrItsErrorAndTheAxisRenamed()
        {
            const string values = @"<Parameter Menu=""1"" Number=""3"" Value=""2"" Type=""uint""/><Parameter Menu=""60"" Number=""0"" Value=""3""/><Parameter Menu=""61"" Number=""4"" Value=""8""/>";
            // Two separate runs at different addresses differ only in menu 60, parameter 1 (0
            // against 4), and only the first renames the axis to Spindle. Concat gives one row per
            // run, in that order.
            var shown = Monitor(values + @"<Parameter Menu=""60"" Number=""1"" Value=""0""/>", true, new[] { "127.0.0.31" }, "Spindle", "labelControllerStatValue", "labelDeviceName")
                .Concat(Monitor(values + @"<Parameter Menu=""60"" Number=""1"" Value=""4""/>", true, new[] { "127.0.0.32" }, null, "labelControllerStatValue")).ToArray();
            Assert.Equal(new[] { "Controller operational and actively managing links", "Controller Status|Spindle" }, shown[0]);
            // The second run reads only the controller status label, so its row has a single
            // entry.
            Assert.Equal(new[] { "Error Controller network delay too low (less than 500us)" }, shown[1]);
        }

        [Fact]
        public void DetailedMonitorShowsTheAxisStatesFromTheDriveAndACommsErrorWhereItDoesNotAnswer()
        {
            const string values = @"<Parameter Menu=""1"" Number=""3"" Value=""2"" Type=""uint""/><Parameter Menu=""60"" Number=""0"" Value=""3""/><Parameter Menu=""61"" Number=""0"" Value=""3""/><Parameter Menu=""61"" Number=""1"" Value=""1""/><Parameter Menu=""61"" Number=""4"" Value=""8""/><Parameter Menu=""61"" Number=""21"" Value=""500""/>";
            // Its motion manager writes to the drive: an address no other test reads.
            var shown = Monitor(values, false, new[] { "127.0.0.33", "127.0.0.52" }, null, "labelDeviceStatusValue", "labelPLCopenStatusValue", "plcOpenMotionValue");
            Assert.Equal(new[] { "OK", "OK", "Standstill" }, shown[0]);
            Assert.Equal(new[] { "Comms Error", "Comms Error", "" }, shown[1]);
        }

        [Fact]
        public void CloneDialogGivesTheTickedSectionsUnderTheNamesTheGeneralPageCopies()
        {
            Run("new-project", "Motion" + Guid.NewGuid().ToString("N"));
            // Kp is described alongside Units and DecimalPlaces, so the test can tell which
            // parameters a General copy carries.
            Describe(45000, (450000000L, "Units", "mm"), (450000002L, "DecimalPlaces", "3"), (450000032L, "Kp", "12.5"));
            Assert.True(Run("add-object", DeviceFactory, "-", "Drive", "4096", "1060 0001", "1.8.0.0"));
            Assert.True(Run("add-object", DeviceFactory, "Drive", "Axis1", "45000", "1060 0001", "1.8.0.0"));
            Assert.True(Run("add-object", DeviceFactory, "Drive", "Axis2", "45000", "1060 0001", "1.8.0.0"));
            var source = Device("Drive/Axis1").Connectors.Cast<IConnector>().First();
            source.HostParameterSet.GetParameter(450000000L).Value = "'deg'";
            // The source now differs from the defaults in Units ('deg') and Kp (20).
            source.HostParameterSet.GetParameter(450000032L).Value = "20";
            string image = Path.Combine(Path.GetTempPath(), "clone" + Guid.NewGuid().ToString("N") + ".png");
            // The dialog verb drives the next dialog: it picks Axis1 in selectAxisCB, selects
            // General in commonParamsTreeview and presses okButton. The image path is deleted
            // again once the dialog has run.
            Assert.True(Run("dialog", image, "selectAxisCB=Axis1", "commonParamsTreeview=General", "okButton"));
            using (var dialog = new FenveZa.MachineControlStudio.DeviceSupport.PLCopen.CloneAxisSupport.CloneAxisDialog(
                new[] { new FenveZa.MachineControlStudio.DeviceSupport.PLCopen.CloneAxisSupport.CloneableAxis(45000, "Axis1", HostRunner.Program.Find("Drive/Axis1").ObjectGuid) }, 2))
            {
                Assert.Equal(DialogResult.OK, dialog.ShowDialog());
                // Only General was ticked, so CloneAll is false.
                Assert.False(dialog.CloneAll);
                // The General page copies the sections selected as Axis or Settings.
                var ticked = dialog.CloneParameters.Where(cp => cp.Selection == FenveZa.MachineControlStudio.AutoCode.HostParameterSelection.Axis
                    || cp.Selection == FenveZa.MachineControlStudio.AutoCode.HostParameterSelection.Settings).ToList();
                Assert.Equal(new[] { "General" }, ticked.Select(t => t.Name));
                // Passed the source's 3 decimal places, the copy clears the decimal places check
                // and returns 0.
                Assert.Equal(0, FenveZa.MachineControlStudio.DeviceSupport.PLCopen.CloneAxisSupport.CloneAxisHelper.CopyParameters(source, Device("Drive/Axis2"), ticked, 3, out _));
            }
            File.Delete(image);
            var copy = Device("Drive/Axis2").Connectors.Cast<IConnector>().First().HostParameterSet;
            Assert.Equal("'deg'", copy.GetParameter(450000000L).Value);
            // Units follows the source, while Kp stays at its default 12.5 rather than the
            // source's 20, so Kp is outside what the General section copies.
            Assert.Equal("12.5", copy.GetParameter(450000032L).Value);
        }

        [Fact]
        public void PagesThatDoNotOpenUnderMonoReadAndWriteTheAxisParametersThroughTheirModels()
        {
            // Profiles and Stopping (a WPF view), General and Feedback and Scaling (Windows calls) load and save these models.
            Run("new-project", "Motion" + Guid.NewGuid().ToString("N"));
            // The described defaults give the models known starting values: mm, 2 decimal places,
            // a maximum application velocity of 1000 and the positive limit off.
            Describe(45000, (450000000L, "Units", "mm"), (450000002L, "DecimalPlaces", "2"), (450000021L, "MaxVelocityAppl", "1000"), (450000031L, "EnablePositiveLimit", "FALSE"));
            Assert.True(Run("add-object", DeviceFactory, "-", "Drive", "4096", "1060 0001", "1.8.0.0"));
            Assert.True(Run("add-object", DeviceFactory, "Drive", "Axis1", "45000", "1060 0001", "1.8.0.0"));
            var connector = Device("Drive/Axis1").Connectors.Cast<IConnector>().First();
            // LoadData reads the connector's string parameters into decimal and bool properties,
            // and SaveData writes them back as strings.
            var limits = new FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Models.LimitsErrorStopParameterModel();
            limits.LoadData(connector);
            Assert.Equal(1000m, limits.MaxVelocityAppl);
            // Setting 12.5 and true must come back as the strings "12.5" and "TRUE".
            limits.MaxVelocityAppl = 12.5m;
            limits.EnablePositiveSoftwareLimit = true;
            limits.SaveData(connector);
            // The scaling model is loaded after the limits model has saved, and saving it must
            // leave the limits' values in place, as the final check shows.
            var scaling = new FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Models.FeedbackScalingParameterModel();
            scaling.LoadData(connector);
            // DecimalPlaces reads as the decimal 2 from the string default "2".
            Assert.Equal(("mm", 2m), (scaling.UserUnitsName, scaling.DecimalPlaces));
            scaling.UserUnitsName = "deg";
            scaling.SaveData(connector);
            // The three ids, read back in order, give Units, MaxVelocityAppl and
            // EnablePositiveLimit after both saves.
            Assert.Equal(new[] { "deg", "12.5", "TRUE" }, new[] { 450000000L, 450000021L, 450000031L }.Select(id => connector.HostParameterSet.GetParameter(id).Value));
        }
    }
}
