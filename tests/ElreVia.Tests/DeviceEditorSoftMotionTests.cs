/*
 * Tests the SoftMotion device editor plug-in: commands that add CiA 402 axes to an EtherCAT slave,
 * the editor pages and scaling, code generation that maps drive IO and checks libraries,
 * commissioning code for the online-config application, online monitoring, and the
 * StaticSoftMotionEditor service. Project builds a fresh PLC/App/Master/Slave tree through the
 * host runner and adds the number of axes asked for. Dev and Value then read objects by path and
 * Modify changes them. Modify opens an object to modify and commits it with SetObject, while Dev
 * and Value read the saved state, so a change is seen only after it is committed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Host;
using PELTELOR.ElreVia.DeviceEditorSoftMotion;
using Xunit;
using DeviceParameter = PELTELOR.ElreVia.DeviceEditorSoftMotion.DeviceParameter;

namespace ElreVia.Tests
{
    [Collection("Host")]
    public class DeviceEditorSoftMotionTests
    {
        private const string Device = "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", Application = "ECADC42E-716E-4FF3-A93C-0CD143F9743F";
        private const string AddCiA402 = "A9B7850C-B309-4931-838A-BB8C928A2528", AddLight = "6BACCA9E-B0E1-4D69-934E-6AB2767471FA", AddSercos = "9A7BDC11-AF13-4478-ADB8-967943652ED6", AddSoE = "2DEA501C-F290-4930-9A54-11B266889C07";
        /// <summary>
        /// The paths where the axis command places its drives; the second axis gets the suffix _1.
        /// </summary>
        private const string Slave = "PLC/Master/Slave", Drive1 = Slave + "/SM_Drive_GenericDSP402", Drive2 = Slave + "/SM_Drive_GenericDSP402_1";
        private static readonly string ColdFire = "{D606AFCB-1826-4FE0-B6D4-B9E285176C8D}";

        /// <summary>The online-config application of the program (part 016's): the SoftMotion editor knows it by its type's name.</summary>
        private static IObject HiddenApplication => ComponentManager.Singleton.CreateInstance<IObject>(new Guid("{E6FD3A29-3AB1-47A2-961B-0A681AB53EE8}"));

        private static void Run(params string[] verb) => Assert.True(HostRunner.Program.Run(verb[0], verb.Skip(1).ToArray()));

        /// <summary>PLC (App) / Master / Slave (an EtherCAT slave with two CiA 402 channels), and the axes added by the command.</summary>
        private static void Project(int nAxes)
        {
            // An open project is closed first so that each test starts from nothing; the ?. skips
            // this when none is open.
            SystemInstances.Engine.Projects.PrimaryProject?.Close();
            // All five descriptions are imported before add-object needs them.
            Run("new-project", "SoftMotion");
            foreach (string file in new[] { "plc", "master", "slave", "drive", "modules" })
                Run("import-device-description", "-", Path.Combine(Path.GetDirectoryName(typeof(DeviceEditorSoftMotionTests).Assembly.Location), "SoftMotionData", file + ".devdesc.xml"));
            Run("add-object", Device, "-", "PLC", "4096", "0000 0064", "1.0.0.0");
            Run("add-object", Application, "PLC", "App");
            Run("add-object", Device, "PLC", "Master", "64", "0000 0001", "1.0.0.0");
            Run("add-object", Device, "PLC/Master", "Slave", "65", "0000 0402", "1.0.0.0");
            // The axis command acts on the selected object, so the slave is selected first.
            Run("select", Slave);
            for (int i = 0; i < nAxes; i++)
                Run("run-command", AddCiA402);
        }

        private static IDeviceObject Dev(string path) => (IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(HostRunner.Program.Project, HostRunner.Program.Find(path).ObjectGuid).Object;

        /// <summary>
        /// Returns the value string of the first connector whose host parameter set contains the
        /// id; First throws when no connector has it.
        /// </summary>
        private static string Value(string path, long id) => Dev(path).Connectors.Cast<IConnector>().First(c => c.HostParameterSet.Contains(id)).HostParameterSet.GetParameter(id).Value;

        private static T Field<T>(object obj, string name) => (T)obj.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(obj);

        /// <summary>
        /// The editor service registered as a system instance; its scaling and ramp methods are
        /// called directly in the last test.
        /// </summary>
        private static StaticSoftMotionEditor Service => ComponentManager.Singleton.GetSystemInstance<StaticSoftMotionEditor>();

        private static void Modify(string path, Action<IDeviceObject> change)
        {
            // The object is changed inside the callback and committed by SetObject, so one call is
            // one saved edit.
            IMetaObject mo = SystemInstances.ObjectMgr.GetObjectToModify(HostRunner.Program.Project, HostRunner.Program.Find(path).ObjectGuid);
            change((IDeviceObject)mo.Object);
            SystemInstances.ObjectMgr.SetObject(mo, true, null);
        }

        [Fact]
        public void AddAxisCommandsPlugNumberedAxesIntoTheSlave()
        {
            // The sercos command adds nothing to the EtherCAT master (its note on the generic driver
            // is shown for the master).
            Project(0);
            // With the master selected, the sercos command adds no child: the Slave stays the
            // master's only sub-object.
            Run("select", "PLC/Master");
            Run("run-command", AddSercos);
            Assert.Single(HostRunner.Program.Find("PLC/Master").SubObjectGuids);
            var messages = ComponentManager.Singleton.GetSystemInstance<MessageService>();
            // The number of messages shown so far, so that only the messages of the next commands
            // are counted.
            int nShown = messages.Shown.Count;
            Run("select", Slave);
            Run("run-command", AddCiA402);
            Run("run-command", AddCiA402);
            // The slave got a generic CiA 402 connector for each axis; the drives are numbered by their connector and their drive id.
            Assert.Equal(new[] { 1000, 1001 }, Dev(Slave).Connectors.Cast<IConnector>().Where(c => c.ModuleType == SMConstants.SM_DRIVE_CiA402_GENERIC).Select(c => c.ConnectorId));
            // Each drive's logical device and drive id count up from 0 in the order the axes were
            // added.
            Assert.Equal(new[] { "0", "1" }, new[] { Drive1, Drive2 }.Select(d => Value(d, DeviceParameter.LOGICALDEVICE)));
            Assert.Equal(new[] { "0", "1" }, new[] { Drive1, Drive2 }.Select(d => Value(d, DeviceParameter.DRIVEID)));
            // The slave's child connector is set to map always once an axis uses it.
            Assert.True(Dev(Slave).Connectors.OfType<IConnector11>().Single(c => c.ConnectorRole == ConnectorRole.Child).AlwaysMapping);
            // The automatic mapping took the types and sizes of the slave's process data.
            Assert.Equal(new[] { "'UINT'", "16", "'DINT'", "32" }, new long[] { 8016, 8014, 8026, 8024 }.Select(id => Value(Drive2, id)));
            // The note on the generic driver comes once for the device.
            Assert.Single(messages.Shown.Skip(nShown), m => m.StartsWith("Information: The axis uses the generic driver"));

            // The slave declares two CiA 402 channels, both taken now; it speaks no SoE.
            Assert.False(ComponentManager.Singleton.CreateInstance<IStandardCommand>(new Guid(AddCiA402)).IsVisible(false));
            // Both commands report invisible from the main menu here.
            Assert.False(ComponentManager.Singleton.CreateInstance<IStandardCommand>(new Guid(AddSoE)).IsVisible(false));
            // A SoftMotion Light axis whose drive is not installed gets no drive: the command says so.
            Run("run-command", AddLight);
            // The error is the last message shown.
            Assert.Equal("Error: The axis could not be added to the device.", messages.Shown.Last());
        }

        [Fact]
        public void AnAxisIsOfferedWhileChannelsAreFreeAndSoftMotionIsOn()
        {
            Project(1);
            var command = ComponentManager.Singleton.CreateInstance<IStandardCommand>(new Guid(AddCiA402));
            // Offered from the main menu while one of the slave's two channels is still free.
            Assert.True(command.IsVisible(false));
            // From the context menu only while the device tree is the active view.
            Assert.False(command.IsVisible(true));
            // Setting the target's softmotion\disabled to TRUE hides the command. Setting it back
            // to FALSE shows that selecting the master alone hides it too.
            Run("target-setting", "PLC", "softmotion\\disabled", "TRUE");
            Assert.False(command.IsVisible(false));
            Run("target-setting", "PLC", "softmotion\\disabled", "FALSE");
            Run("select", "PLC/Master");
            Assert.False(command.IsVisible(false));
        }

        [Fact]
        public void TheEditorShowsTheDrivePagesAndWritesTheScaling()
        {
            Project(1);
            // Opens the editor on the first drive; the frame saves the edits and the form is
            // closed at the end.
            List<IConnectorEditor> editors = HostRunner.HostVerbs.OpenDeviceEditor(Drive1, out ConnectorEditorFrame frame, out Form form);
            IEditorPage[] pages = ((IBaseDeviceEditor)editors.Single()).Pages;
            Assert.Equal(new[] { "General", "Scaling/Mapping", "Commissioning" }, pages.Select(p => p.PageName));
            Control scaling = pages[1].Control;
            // The first text box of the full scaling settings shows the 4096 increments per turn
            // of a new axis.
            Assert.Equal("4096", scaling.Controls.Find("m_scalingSettingsFull", true).Single().Controls.OfType<TextBox>().First().Text);
            // The mapping tables show the drive's standard mappings, read-only while they are mapped automatically.
            var outputs = (DataGridView)scaling.Controls.Find("m_dgvOutputs", true).Single();
            // Column 1 of each row that is not the new row holds the mapped index and subindex.
            Assert.Equal(new[] { "16#6040:16#00", "16#607A:16#00" }, outputs.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => (string)r.Cells[1].Value));
            Assert.True(outputs.ReadOnly);

            // 8192 increments a turn: the ratio of units to increments follows; an increment count of 0 is refused by the checks.
            TextBox increments = scaling.Controls.Find("m_scalingSettingsFull", true).Single().Controls.OfType<TextBox>().First();
            // Setting Text writes through at once. Doubling the increments doubles the
            // denominator, so 45/512 becomes 45/1024.
            increments.Text = "8192";
            Assert.Equal(new[] { "45", "1024" }, new[] { DeviceParameter.RATIOTECHUNITSNUM, DeviceParameter.RATIOTECHUNITSDENOM }.Select(id => Value(Drive1, id)));
            frame.Save();
            // ValuesCorrect is checked on the PLC after the frame has saved.
            Assert.True(Service.ValuesCorrect((IDeviceObject3)Dev("PLC")));
            // A count of zero is saved all the same, but ValuesCorrect then returns false.
            increments.Text = "0";
            frame.Save();
            Assert.False(Service.ValuesCorrect((IDeviceObject3)Dev("PLC")));
            // Reloaded, the editor has its pages once.
            ((IBaseDeviceEditor)editors.Single()).Reload();
            // Reload rebuilds the editor, and three pages remain.
            Assert.Equal(3, ((IBaseDeviceEditor)editors.Single()).Pages.Length);
            form.Close();
        }

        [Fact]
        public void EachKindOfModuleGetsItsPages()
        {
            Project(0);
            var pages = new Dictionary<string, string>();
            foreach (string module in new[] { "", "Encoder", "Logic", "Light", "General" })
            {
                // The empty module entry is filtered out, so the plain axis is added without a
                // module id; every other kind passes its module name as the last argument.
                Run(new[] { "add-object", Device, "-", "Axis" + module, "1025", "0000 0002", "1.0.0.0", module }.Where(a => a != "").ToArray());
                // The page names of each editor are stored under the module key; if an object had
                // several editors, the last one would win.
                HostRunner.HostVerbs.OpenDeviceEditor("Axis" + module, out ConnectorEditorFrame frame, out Form form).ForEach(e => pages[module] = string.Join(", ", ((IBaseDeviceEditor)e).Pages.Select(p => p.PageName)));
                form.Close();
            }
            // Compared in the order the modules were added to the dictionary.
            Assert.Equal(new[] { "General, Scaling/Mapping, Position control, Commissioning", "Encoder", "Logic axis", "SoftMotion Light", "General, Commissioning" }, pages.Values);
        }

        [Fact]
        public void TheBuildMapsTheDrivesIOAndChecksTheEtherCATLibraries()
        {
            Project(1);
            // The slave's controlword goes to %QW0, its actual position to a variable of the application.
            Modify(Slave, d =>
            {
                // The child connector's parameter 0x01000002 is mapped to an IEC address and
                // 0x02000003 to a variable of App.
                IParameterSet set = d.Connectors.Cast<IConnector>().Single(c => c.ConnectorRole == ConnectorRole.Child).HostParameterSet;
                set.GetParameter(0x01000002).IoMapping.IecAddress = "%QW0";
                set.GetParameter(0x02000003).IoMapping.VariableMappings.AddMapping("App.GVL.ActPos", false);
            });
            // The library manager set up here leads to the fatal error below, and its guid is kept
            // so that it can be removed.
            Guid libraries = Libraries("SM3_ETC_ITF, 4.2.0.0 (PELTELOR - Smart Software Solutions GmbH)");
            // The count of compiler messages before the build, so that only new ones are
            // inspected.
            int nMessages = SystemInstances.MessageStorage.GetMessages(new CompilerMessageCategory()).Length;

            Run("generate-code", "PLC/App");
            // The drive receives the address as a string literal, then 0, then an ADR expression
            // of it.
            Assert.Equal(new[] { "'%QW0'", "0", "ADR(%QW0)" }, new long[] { 8012, 8013, 8017 }.Select(id => Value(Drive1, id)));
            // The GVL prefix is kept and the App prefix is dropped.
            Assert.Equal(new[] { "'GVL.ActPos'", "0", "ADR(GVL.ActPos)" }, new long[] { 8522, 8523, 8527 }.Select(id => Value(Drive1, id)));
            // The mapping update is recorded as one undo action.
            Assert.Equal("SoftMotionDevice UpdateMapping", SystemInstances.ObjectMgr.GetUndoManager(HostRunner.Program.Project).NextUndoAction);
            // Exactly one new compiler message appears, a fatal error naming the library.
            IMessage fatal = SystemInstances.MessageStorage.GetMessages(new CompilerMessageCategory()).Skip(nMessages).Single();
            Assert.Equal(Severity.FatalError, fatal.Severity);
            Assert.Contains("SM3_ETC_ITF, 4.2.0.0", fatal.Text);

            // With the interface library 4.3 the build goes on.
            SystemInstances.ObjectMgr.RemoveObject(HostRunner.Program.Project, libraries);
            // The 4.2 manager is removed before a new manager with 4.3 is added.
            Libraries("SM3_ETC_ITF, 4.3.0.0 (PELTELOR - Smart Software Solutions GmbH)");
            Run("generate-code", "PLC/App");
            // The count stays where the first build left it, so the second build added no message.
            Assert.Equal(nMessages + 1, SystemInstances.MessageStorage.GetMessages(new CompilerMessageCategory()).Length);
        }

        /// <summary>A library manager of App with the EtherCAT driver 3.5.12 and the library.</summary>
        private static Guid Libraries(string stLibrary)
        {
            // IoDrvEtherCAT is always added next to the library given.
            var lm = new LibManObject();
            lm.AddLibrary("IoDrvEtherCAT, 3.5.12.0 (PELTELOR - Smart Software Solutions GmbH)");
            lm.AddLibrary(stLibrary);
            // Added under App with a new guid at position -1; the guid returned identifies the new
            // object.
            return SystemInstances.ObjectMgr.AddObject(HostRunner.Program.Project, HostRunner.Program.Find("PLC/App").ObjectGuid, Guid.NewGuid(), lm, "Library Manager", -1);
        }

        [Fact]
        public void TheOnlineConfigApplicationGetsTheCommissioningCode()
        {
            Project(2);
            // The hidden application is added under PLC with the name used in the paths below.
            SystemInstances.ObjectMgr.AddObject(HostRunner.Program.Project, HostRunner.Program.Find("PLC").ObjectGuid, Guid.NewGuid(), HiddenApplication, "HiddenOnlineConfigModeApp", -1);
            Run("generate-code", "PLC/HiddenOnlineConfigModeApp");
            // Exactly one generated model mentions SM_CommissioningDrive.
            string model = Models().Single();
            Assert.Contains("SM_Drive_GenericDSP402 : SM_CommissioningDrive;", model);
            Assert.Contains("SM_Commissioning.SM_Drive_GenericDSP402_1(Axis := SM_Drive_GenericDSP402_1);", model);
            // A drive removed since is gone from the next build's code; an ordinary application gets none.
            SystemInstances.ObjectMgr.RemoveObject(HostRunner.Program.Project, HostRunner.Program.Find(Drive2).ObjectGuid);
            // Both applications are built after Drive2 is removed. Single still finds one model,
            // so App contributed none, and that model no longer names the second drive.
            Run("generate-code", "PLC/HiddenOnlineConfigModeApp");
            Run("generate-code", "PLC/App");
            Assert.DoesNotContain("SM_Drive_GenericDSP402_1", Models().Single());
        }

        /// <summary>
        /// Collects the models put into the language model manager whose text mentions
        /// SM_CommissioningDrive.
        /// </summary>
        private static IEnumerable<string> Models() => ((LanguageModelManager)SystemInstances.LanguageModelMgr).PutModels.Select(m => m.Value).Where(m => m.Contains("SM_CommissioningDrive"));

        [Fact]
        public void LoggedInTheGeneralPageMonitorsTheAxis()
        {
            Project(1);
            string file = Path.Combine(Path.GetTempPath(), "softmotion_axis.st");
            // A program named like the drive provides the variables the online page reads:
            // nAxisState, wCommunicationState, bError and dwErrorID.
            File.WriteAllText(file, "PROGRAM SM_Drive_GenericDSP402\nVAR nAxisState : INT; wCommunicationState : WORD; bError : BOOL; dwErrorID : DWORD; END_VAR\nbError := FALSE;\nEND_PROGRAM");
            // Compiles the file into App with the given compiler id before the editor opens.
            Run("compile", ColdFire, file, "PLC/App");
            List<IConnectorEditor> editors = HostRunner.HostVerbs.OpenDeviceEditor(Drive1, out ConnectorEditorFrame frame, out Form form);
            IEditorPage[] pages = ((IBaseDeviceEditor)editors.Single()).Pages;
            Control online = pages[0].Control.Controls.Find("gbOnline", true).Single();
            // The online group stays hidden until login.
            Assert.False(online.Visible);
            Run("login", "PLC/App");
            // 3 is shown as standstill and 100 as Operational (100).
            Run("write-variable", "PLC/App", "SM_Drive_GenericDSP402.nAxisState", "3");
            Run("write-variable", "PLC/App", "SM_Drive_GenericDSP402.wCommunicationState", "100");
            Assert.Equal(new[] { "standstill", "Operational (100)" }, new[] { "tbAxisState", "tbCommunicationState" }.Select(n => online.Controls.Find(n, true).Single().Text));
            // The commissioning page asks for the online-config application.
            ((TabControl)form.Controls[0]).SelectedIndex = 2;
            // DoEvents lets the tab change be processed before visibility is checked.
            System.Windows.Forms.Application.DoEvents();
            // Without the online-config application logged in, the config-mode label shows and the
            // control group stays hidden.
            Assert.True(pages[2].Control.Controls.Find("lbConfigMode", true).Single().Visible);
            Assert.False(pages[2].Control.Controls.Find("gbControl", true).Single().Visible);
            Run("logout", "PLC/App");
            ((TabControl)form.Controls[0]).SelectedIndex = 0;
            System.Windows.Forms.Application.DoEvents();
            // After logout, going back to the first page hides the online group again.
            Assert.False(online.Visible);
            form.Close();
        }

        [Fact]
        public void TheServiceWritesAConsistentScalingOnly()
        {
            Project(1);
            IMetaObject mo = SystemInstances.ObjectMgr.GetObjectToModify(HostRunner.Program.Project, HostRunner.Program.Find(Drive1).ObjectGuid);
            var drive = (IDeviceObject)mo.Object;
            // 1 increment for 10^10 units is no ratio a drive takes: nothing is written.
            Assert.Throws<ArgumentOutOfRangeException>(() => Service.ChangeDriveScalingSettings(drive, 1, 1, 1, 1, 1, 4000000000, false));
            // The exception and the unchanged 4096 together show that nothing was written.
            Assert.Equal("4096", Value(Drive1, DeviceParameter.SCALINGINCS));
            SystemInstances.ObjectMgr.SetObject(mo, false, null);
            // Called as another plug-in calls it: the host hands it the drive to modify.
            Run("call", "C3D82A8D-DB08-49bc-8EDB-B2381E391579", "ChangeDriveScalingSettings", Drive1, "10000", "3", "1", "1", "2", "360", "true");
            // The call verb invokes the named method on the component with the drive path and the
            // remaining arguments as strings; the new ratio is read back from the project.
            Assert.Equal(new[] { "-27", "500" }, new[] { DeviceParameter.RATIOTECHUNITSNUM, DeviceParameter.RATIOTECHUNITSDENOM }.Select(id => Value(Drive1, id)));
            // Dev returns a drive opened for reading, and the service refuses it with
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => Service.ChangeDriveScalingSettings(Dev(Drive1), 1, 1, 1, 1, 1, 1, false));

            Assert.Equal(EAxisRampType.Trapezoid, Service.GetRampType(Dev(Drive1)));
            // Ramp type 7 is outside the enum, so GetRampType throws.
            Modify(Drive1, d => d.Connectors.Cast<IConnector>().Single().HostParameterSet.GetParameter(DeviceParameter.RAMPTYPE).Value = "7");
            Assert.Throws<ArgumentOutOfRangeException>(() => Service.GetRampType(Dev(Drive1)));

            // A period of 0.004 folds into the ratio: 45/512 becomes 5625/64000.
            DeviceParameter.CreateRatioTechUnitsDrive(4096, 1, 1, 1, 1, 360, false, 0.004, false, out long num, out long denom);
            // Both terms are multiplied by 125: 45 × 125 = 5625 and 512 × 125 = 64000, which keeps
            // the ratio's value.
            Assert.Equal((5625L, 64000L), (num, denom));
            // The text IDN becomes one number, with 0x8004 in the low word and 1 in the high word.
            Assert.Equal(0x00018004u, Service.sIIIParseIDN("P-0-4-x-1"));
        }
    }
}
