/*
 * Checks that option modules go into the slots a drive's description declares, using only the host
 * runner's verbs and two components created by id. Each test first imports two device descriptions
 * from the test data folder. One test scripts the wizard's dialog and then runs the template
 * command. The other plugs a module into the first empty slot and asks the navigator extension how
 * it renders slot nodes. The frame and the primary project are shared host state, so Dispose puts
 * back the frame and closes whatever project a test left open.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.NavigatorControl;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>Option modules in the slots that a drive's description declares: the option-module wizard (047)
    /// plugs its module into the slot chosen; the devices navigator labels an empty slot "Slot N" (035).</summary>
    [Collection("Host")]
    public class SlotDevicesTests : IDisposable
    {
        // File / New runs in the main window (which it creates); the other tests start without one.
        private readonly _3S.ElreVia.Core.Views.IFrame _frame = SystemInstances.Engine.Frame;

        public void Dispose()
        {
            SystemInstances.Engine.Frame = _frame;
            SystemInstances.Engine.Projects.PrimaryProject?.Close();
        }

        private static readonly string Folder = Path.Combine(Path.GetTempPath(), "SlotDevicesTests");

        /// <summary>
        /// The first word is the verb and the rest are its arguments; a verb that reports failure
        /// fails the test at once.
        /// </summary>
        private static void Run(params string[] verb) => Assert.True(HostRunner.Program.Run(verb[0], verb.Skip(1).ToArray()));

        private static void Install()
        {
            // Both descriptions are read from the ProjectWizardsData folder beside the test
            // assembly, so the build must copy them there.
            foreach (string file in new[] { "drive", "mci210" })
                Run("import-device-description", "-", Path.Combine(Path.GetDirectoryName(typeof(SlotDevicesTests).Assembly.Location), "ProjectWizardsData", file + ".devdesc.xml"));
        }

        [Fact]
        public void TheOptionModuleWizardPlugsTheModuleIntoTheSlotChosen()
        {
            Install();
            SystemInstances.Engine.Projects.PrimaryProject?.Close();
            Directory.CreateDirectory(Folder);
            string template = Path.Combine(Folder, "mci.template");
            // The template holds nothing but the wizard's id, so the command has only that wizard
            // to run.
            File.WriteAllText(template, "<ProjectTemplate><Wizard>{B54735A1-F8A2-4353-9E78-FC1DC4552781}</Wizard></ProjectTemplate>");
            // Answers for the next dialog are set before the command opens it: a drive type and
            // Slot 2 are chosen, then OK is pressed.
            Run("dialog", Path.Combine(Folder, "mci.png"), "_driveTypeComboBox=Unidrive M700", "_slotNumberCombo=Slot 2", "_okButton");
            Run("run-command", "142063FF-039A-46ff-AFD8-16C0C4AFAACD", template, "Line8", Folder);
            // The module and its task configuration end up below the drive, while the Empty_1
            // placeholder is still there, so the wizard used slot 2 and not the first free one.
            Assert.NotNull(HostRunner.Program.Find("Drive/MCi210/Plc Logic/Application/TaskConfiguration/MainTask"));
            Assert.NotNull(HostRunner.Program.Find("Drive/Empty_1"));
        }

        [Fact]
        public void TheNavigatorLabelsAnEmptySlotWithItsNumber()
        {
            Install();
            Run("new-project", Path.Combine(Folder, "Labels"));
            Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "Drive", "4096", "1060 0010", "1.0.0.0");
            var plug = (ICommand)ComponentManager.Singleton.CreateInstance(new Guid("3C9BACD6-CC7D-4AE7-90A6-D35FE7685028"));
            // The batch arguments are the project handle, the id of the Empty_1 node, then the
            // device type, id and version, and the module's name; only slot 1 is filled and
            // Empty_2 stays empty.
            plug.ExecuteBatch(new[] { SystemInstances.Engine.Projects.PrimaryProject.Handle.ToString(), HostRunner.Program.Find("Drive/Empty_1").ObjectGuid.ToString(), "4096", "1060 0313", "1.0.0.0", "MCi" });
            var extension = (INavigatorControlExtension)ComponentManager.Singleton.CreateInstance(new Guid("C470B2F5-C4E2-4181-B25F-B362E705789C"));
            string Label(string path)
            {
                // The label starts as the node name, i.e. the last path segment, and the callback
                // may rewrite it through its ref parameter.
                string text = path.Split('/').Last();
                Color fore = Color.Black, back = Color.White;
                FontStyle style = FontStyle.Regular;
                Icon[] icons = null;
                // Only the object found at the path is passed; colours, style and icons are
                // supplied just to satisfy the signature, and only the text is read back.
                extension.GetAdditionalRenderingCallback(null)(null, HostRunner.Program.Find(path), null, ref text, ref fore, ref back, ref style, ref icons);
                return text;
            }
            // An empty slot node shows its slot number, while the plugged module keeps its own
            // name.
            Assert.Equal("Slot 2", Label("Drive/Empty_2"));
            Assert.Equal("MCi", Label("Drive/MCi"));
        }
    }
}
