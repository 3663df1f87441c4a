using System;
using System.IO;
using System.Linq;
using _3S.ElreVia.Core;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>The project wizards of drives and controllers (047): File / New with a template that names
    /// one, its modal dialog answered as the user would.</summary>
    [Collection("Host")]
    public class ProjectWizardsTests : IDisposable
    {
        // File / New runs in the main window (which it creates); the other tests start without one.
        private readonly _3S.ElreVia.Core.Views.IFrame _frame = SystemInstances.Engine.Frame;

        public void Dispose() => SystemInstances.Engine.Frame = _frame;

        private const string FileNew = "142063FF-039A-46ff-AFD8-16C0C4AFAACD";

        private static readonly string Folder = Path.Combine(Path.GetTempPath(), "ProjectWizardsTests");

        private static void Run(params string[] verb) => Assert.True(HostRunner.Program.Run(verb[0], verb.Skip(1).ToArray()));

        private static void Install(params string[] files)
        {
            foreach (string file in files)
                Run("import-device-description", "-", Path.Combine(Path.GetDirectoryName(typeof(ProjectWizardsTests).Assembly.Location), "ProjectWizardsData", file + ".devdesc.xml"));
        }

        /// <summary>File / New with the template of the wizard; the modal dialog gets the answers.</summary>
        private static void NewProject(string wizard, string name, params string[] answers)
        {
            SystemInstances.Engine.Projects.PrimaryProject?.Close();
            Directory.CreateDirectory(Folder);
            string template = Path.Combine(Folder, name + ".template");
            File.WriteAllText(template, "<ProjectTemplate><Wizard>" + wizard + "</Wizard></ProjectTemplate>");
            Run(new[] { "dialog", Path.Combine(Folder, name + ".png") }.Concat(answers).ToArray());
            Run("run-command", FileNew, template, name, Folder);
        }

        private static bool Has(string path) => HostRunner.Program.Find(path) != null;

        /// <summary>The MCz200: the tasks chosen, the EtherCAT master below it, the Modbus TCP master below the
        /// Ethernet adapter the builder adds.</summary>
        [Fact]
        public void TheControllerWizardBuildsTheControllerWithItsTasksAndMasters()
        {
            Install("controller", "Ethernet", "EtherCAT_Master_SoftMotion", "Modbus_TCP_Master");
            NewProject("{82D8EB48-4B02-4CBD-98F0-F70D6393715E}", "Line3", "_deviceNameTextBox=PLC3", "_tasksCheckedListBox=Cyclic1,Freewheeling2",
                "_mastersCheckList=EtherCAT_Master_SoftMotion,Modbus_TCP_Master", "_okButton");
            Assert.True(Has("PLC3/Plc Logic/Application/TaskConfiguration/Cyclic1"));
            Assert.True(Has("PLC3/Plc Logic/Application/Freewheeling2"));
            Assert.True(Has("PLC3/EtherCAT_Master_SoftMotion"));
            Assert.True(Has("PLC3/Ethernet/Modbus_TCP_Master"));

            // A master the list does not hold is refused: the dialog is cancelled, the command fails and builds no project.
            Assert.Throws<InvalidOperationException>(() => NewProject("{82D8EB48-4B02-4CBD-98F0-F70D6393715E}", "Line6", "_deviceNameTextBox=PLC6", "_mastersCheckList=Profinet_Master", "_okButton"));
            Assert.Null(SystemInstances.Engine.Projects.PrimaryProject);
        }

        /// <summary>The Unidrive M700 with its tasks; a device name that is no object name keeps OK disabled,
        /// and the dialog closed so builds no project.</summary>
        [Fact]
        public void TheDriveWizardBuildsTheDriveWithTheTasksChosen()
        {
            Install("drive");
            NewProject("{B2C5A90A-35FC-4B53-BEA2-4016A9140DF2}", "Line4", "_deviceNameTextBox=Drive4", "_tasksCheckedListBox=Background", "_okButton");
            Assert.True(Has("Drive4/Plc Logic/Application/TaskConfiguration/Background"));
            Assert.Throws<ArgumentException>(() => Has("Drive4/Plc Logic/Application/TaskConfiguration/Clock"));

            NewProject("{B2C5A90A-35FC-4B53-BEA2-4016A9140DF2}", "Line5", "_deviceNameTextBox=4 Drive");
            Assert.Null(SystemInstances.Engine.Projects.PrimaryProject);
        }

        /// <summary>The masters' list lays its items side by side: an item painted before the items ahead of it
        /// (the list scrolled) is painted too.</summary>
        [Fact]
        public void AMasterPaintedBeforeTheMastersAheadOfItIsPainted()
        {
            using (var list = new MastersList { AutoItemWidth = true })
            using (var bitmap = new System.Drawing.Bitmap(485, 15))
            using (var g = System.Drawing.Graphics.FromImage(bitmap))
            {
                list.Items.AddRange(new object[] { "EtherCAT_Master_SoftMotion", "Modbus_TCP_Master" });
                list.Draw(g, 1);
            }
        }

        private class MastersList : FenveZa.MachineControlStudio.ProjectWizards.Controls.EnhancedCheckedListBox
        {
            public void Draw(System.Drawing.Graphics g, int index) =>
                OnDrawItem(new System.Windows.Forms.DrawItemEventArgs(g, Font, new System.Drawing.Rectangle(0, 0, 200, 15), index, System.Windows.Forms.DrawItemState.None));
        }
    }
}
