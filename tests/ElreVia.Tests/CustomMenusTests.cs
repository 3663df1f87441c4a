/*
 * Drives a drive's custom menus through the host runner's verbs and the editor's controls: adding
 * the menus object, editing parameters, exporting them to a file, generating code from them, and
 * pasting them onto a second drive. Every test builds a new project with Project and removes the
 * menus object with RemoveMenus in a finally block, because the menus' code generators go with
 * that object. Menu stores menu 25 and its parameters directly in the object, so a test can set up
 * menus without clicking through the editor.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.Host;
using FenveZa.Elrevia.Plugins.CustomMenus;
using FenveZa.Elrevia.Plugins.CustomMenus.UI;
using HostRunner;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>Part 029: the custom menus of a drive, as the host joins them.</summary>
    [Collection("Host")]
    public class CustomMenusTests
    {
        /// <summary>
        /// Factory guids passed to add-object, one for the drive device and one for the custom
        /// menus object.
        /// </summary>
        private const string DeviceFactory = "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", CustomMenusFactory = "6BAD73AF-DCFC-478E-9708-16E82602A081";
        /// <summary>
        /// Host paths of the first drive's application and of its menus object.
        /// </summary>
        private const string App = "Drive/Plc Logic/Application", Menus = App + "/Custom Menus";

        /// <summary>
        /// The first string is the verb and the rest are its arguments; a false result fails the
        /// test.
        /// </summary>
        private static void Run(params string[] verb) => Assert.True(Program.Run(verb[0], verb.Skip(1).ToArray()));

        private static Frame Frame => (Frame)SystemInstances.Engine.Frame;

        /// <summary>
        /// Reads the menus object at a path, by default the first drive's, from the primary
        /// project.
        /// </summary>
        private static ICustomMenuCollections Collections(string path = Menus) =>
            (ICustomMenuCollections)SystemInstances.ObjectMgr.GetObjectToRead(Program.Project, Program.Find(path).ObjectGuid).Object;

        /// <summary>A new project with the drive of drive.devdesc.xml and its custom menus.</summary>
        private static void Project()
        {
            // Closes any open primary project first, so each test starts from a project with only
            // the one drive.
            SystemInstances.Engine.Projects.PrimaryProject?.Close();
            Run("new-project", "Menus");
            // The device description is read from CustomMenusData next to the test assembly.
            Run("import-device-description", "-", Path.Combine(Path.GetDirectoryName(typeof(CustomMenusTests).Assembly.Location), "CustomMenusData", "drive.devdesc.xml"));
            Run("add-object", DeviceFactory, "-", "Drive", "4096", "1060 0205", "1.0.0.0");
            Run("add-object", CustomMenusFactory, App, "Custom Menus");
        }

        /// <summary>Removes the custom menus: their code generators go with them (another test's second host keeps
        /// its own AutoCode manager, which no project switch reaches).</summary>
        private static void RemoveMenus()
        {
            IObjectManager mgr = SystemInstances.ObjectMgr;
            // ToList collects the guids first, so removing objects does not change the sequence
            // being enumerated.
            foreach (Guid guid in mgr.GetAllObjects(Program.Project).Where(g => typeof(ICustomMenuCollections).IsAssignableFrom(mgr.GetMetaObjectStub(Program.Project, g).ObjectType)).ToList())
                mgr.RemoveObject(Program.Project, guid);
        }

        /// <summary>Menu 25 with the parameters, written as the editor writes it.</summary>
        private static ICustomMenu Menu(params CustomParameter[] parameters)
        {
            // The menus object is taken for modification and written back with SetObject, so the
            // new collection and menu 25 are stored in the project.
            IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToModify(Program.Project, Program.Find(Menus).ObjectGuid);
            var collections = (ICustomMenuCollections)meta.Object;
            collections.AddMenuCollection(new CustomMenuCollection());
            var menu = new CustomMenu(25, "Machine");
            foreach (CustomParameter parameter in parameters)
                menu.AddParameter(parameter);
            collections.AddMenu(menu);
            SystemInstances.ObjectMgr.SetObject(meta, true, null);
            return menu;
        }

        [Fact]
        public void CustomMenusAreAddedOnceBelowTheApplicationOfADriveUserProgram()
        {
            Project();
            Assert.Empty(Collections().MenuCollectionsList);
            Assert.Throws<InvalidOperationException>(() => Program.Run("add-object", CustomMenusFactory, App, "More Menus"));
            RemoveMenus();
        }

        [Fact]
        public void TheEditorAddsEditsAndRemovesParametersWithinTheStorageOfTheDrive()
        {
            Project();
            // Opens the editor of the object named Custom Menus; the view factory is discarded.
            var editor = (CustomMenuEditor2)HostVerbs.OpenEditor("Custom Menus", out IEditorViewFactory _);
            try
            {
                // Volatile storage holds three INTs (drive.devdesc.xml): the fourth new parameter takes the next type with room.
                for (int i = 0; i < 4; i++)
                    Run("click", "btnAdd");
                ICustomMenu menu = Collections().GetMenu(25);
                Assert.Equal("Machine", menu.MenuName);
                Assert.Equal(new[] { DataTypeOptions.INT, DataTypeOptions.INT, DataTypeOptions.INT, DataTypeOptions.USINT }, menu.ParametersList.Values.Select(p => p.DataType).ToArray());

                // Selecting row 2 makes parameter 2 the one whose fields are edited and then
                // applied.
                Run("set-value", "lvwParams", "2");
                Run("set-value", "txtParamName", "Speed");
                Run("set-value", "cboStorageType", "User Save");
                Run("set-value", "cboDataType", "DINT");
                Run("set-value", "upDownDecPlaces", "2");
                Run("set-value", "upDownMax", "500");
                Run("click", "btnApply");
                ICustomParameter speed = menu.GetParameter(2);
                // A maximum of 500 with 2 decimal places is stored as 50000, which is 500 times 10
                // to the power 2.
                Assert.Equal(("Speed", StorageTypeOptions.User_Save, DataTypeOptions.DINT, 50000L), (speed.ParameterName, speed.StorageType, speed.DataType, speed.MaxValue));

                // A reserved word is refused (the message is answered), the parameter stays as it was.
                Run("set-value", "txtParamName", "INT");
                Run("click", "btnApply");
                Assert.Equal("Speed", menu.GetParameter(2).ParameterName);

                Run("set-value", "lvwParams", "1");
                // OK answers the confirmation. Removing parameter 1 leaves the keys 2, 3 and 4
                // without renumbering.
                Run("click", "btnRemove", "OK");
                Assert.Equal(new[] { 2, 3, 4 }, menu.ParametersList.Keys);

                using (var bitmap = new Bitmap(600, 800))
                using (Graphics g = Graphics.FromImage(bitmap))
                    Assert.False(editor.CreatePrintPainter(0, 0).PrintPage(g, new Rectangle(0, 0, 600, 800), out int nHeight) || nHeight == 0);
            }
            finally
            {
                Frame.Close(editor);
                RemoveMenus();
            }
        }

        [Fact]
        public void TheExportWritesTheMenusBelow50ToAParameterFile()
        {
            Project();
            string file = Path.Combine(Path.GetTempPath(), "menus-" + Guid.NewGuid().ToString("N") + ".customMenu");
            FenveZa.MachineControlStudio.Common.APEnvironment.InCanaryMode = true; // the export shows in canary mode only
            CustomMenuEditor2 editor = null;
            try
            {
                // Menu 25 gets a DINT parameter with maximum 900, and menu 51 an extended menu
                // with one parameter. Only 25 is below 50, so the file holds exactly one Menu
                // element.
                Menu(new CustomParameter(1, "Speed") { DataType = DataTypeOptions.DINT, MaxValue = 900 });
                Collections().MenuCollectionsList[0].AddMenu(new CustomMenu(51, "Extended") { MenuType = CustomMenuType.Extended });
                Collections().GetMenu(51).AddParameter(new CustomParameter(1, "Hidden"));
                editor = (CustomMenuEditor2)HostVerbs.OpenEditor("Custom Menus", out IEditorViewFactory _);
                // The Save and file name arguments answer the save dialog that the export button
                // opens.
                Run("click", "btnExportCustomMenu", "Save", "File name=" + file);
                var menu = System.Xml.Linq.XElement.Load(file).Elements("Menu").Single();
                // A DINT parameter is written with Size 32, and its maximum 900 is written as it
                // was set.
                Assert.Equal(("25", "Speed", "32", "900"), ((string)menu.Attribute("Number"), (string)menu.Element("Parameter").Attribute("Name"),
                    (string)menu.Element("Parameter").Attribute("Size"), (string)menu.Element("Parameter").Attribute("Maximum")));
            }
            finally
            {
                FenveZa.MachineControlStudio.Common.APEnvironment.InCanaryMode = false;
                if (editor != null)
                    Frame.Close(editor);
                RemoveMenus();
                File.Delete(file);
            }
        }

        [Fact]
        public void TheBuildDeclaresTheParametersOfEachMenuThatHasAny()
        {
            Project();
            try
            {
                // No menu has parameters yet, so generating code creates no Machine list under
                // AutoCode and Find throws.
                Run("generate-code", App);
                Assert.Throws<ArgumentException>(() => Program.Find(App + "/AutoCode/Machine"));

                // After parameter 4 is added to menu 25, generation declares a raw DINT, read
                // through ReadUserParameterDINT with menu 25 and parameter 4, and an LREAL Speed
                // next to it.
                Menu(new CustomParameter(4, "Speed") { DataType = DataTypeOptions.DINT, DecimalPlaces = 1 });
                Run("generate-code", App);
                var gvl = (ILanguageModelProvider)SystemInstances.ObjectMgr.GetObjectToRead(Program.Project, Program.Find(App + "/AutoCode/Machine").ObjectGuid).Object;
                string model = LanguageModelManager.GetModel(gvl);
                Assert.Contains("{attribute 'get_access' := 'ReadUserParameterDINT(0, 25, 4)'}", model);
                Assert.Contains("Speed_Raw : DINT;", model);
                Assert.Contains("Speed : LREAL;", model);
            }
            finally
            {
                RemoveMenus();
            }
        }

        [Fact]
        public void PastedMenusTakeTheDriveMenuNumberAndAreRefusedWhereMenusAre()
        {
            Project();
            try
            {
                // A menu of an older project has no guid yet: the generator of the pasted menus gives it one.
                Menu(new CustomParameter(1, "Speed")).MenuGuid = Guid.Empty;
                Run("add-object", DeviceFactory, "-", "Drive2", "4096", "1060 0205", "1.0.0.0");
                // On Drive2 the pasted copy is found as menu 30, not 25.
                Run("paste", Menus, "Drive2/Plc Logic/Application");
                ICustomMenu pasted = Collections("Drive2/Plc Logic/Application/Custom Menus").GetMenu(30);
                Assert.NotEqual(Guid.Empty, pasted.MenuGuid);
                Assert.Equal(Guid.Empty, Collections().GetMenu(25).MenuGuid);

                // Error messages are counted first, so the check below looks only at the message
                // the refused paste adds.
                int nMessages = SystemInstances.MessageStorage.GetMessages(new CompilerMessageCategory(), Severity.Error).Length;
                // Pasting onto the application that already has menus both throws and logs one
                // compiler error with the same text.
                Exception refused = Assert.ThrowsAny<Exception>(() => Program.Run("paste", Menus, App, "Copy"));
                Assert.Equal("The device has custom menus already.", refused.Message);
                Assert.EndsWith(" : The device has custom menus already.", SystemInstances.MessageStorage.GetMessages(new CompilerMessageCategory(), Severity.Error).Skip(nMessages).Single().Text);
            }
            finally
            {
                RemoveMenus();
            }
        }
    }
}
