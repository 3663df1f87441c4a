/*
 * Drives the custom-menu editor of an option module through the runner's command verbs. Each test
 * builds a fresh project from the bundled device description, adds a Custom Menus object under the
 * application, opens its editor and clicks its buttons. It then reads the menus back from the
 * object manager. The finally blocks close the editor, clear the engine's frame and remove the
 * Custom Menus object, so later tests in the shared host collection start without them.
 */
using System.IO;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.Host;
using FenveZa.Elrevia.Plugins.CustomMenus;
using FenveZa.Elrevia.Plugins.CustomMenus.UI;
using HostRunner;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>Part 029: the application menus of an option module in the custom-menu editor.</summary>
    [Collection("Host")]
    public class OptionModuleMenusTests
    {
        /// <summary>
        /// The first string is the verb and the rest are its arguments. A verb that reports failure
        /// stops the test at once, instead of letting later asserts run on half-built state.
        /// </summary>
        private static void Run(params string[] verb) => Assert.True(Program.Run(verb[0], verb.Skip(1).ToArray()));

        /// <summary>Menu 18, populated from the module's description, counts its parameters in the application menus'
        /// storage: a new parameter fits there (not in the drive menu's), and Reset brings back the description's.</summary>
        [Fact]
        public void MenuEighteenAddsAndResetsWithinTheStorageOfTheApplicationMenus()
        {
            const string App = "Module/Plc Logic/Application";
            // Closing any project left by an earlier test lets new-project start from an empty
            // host; the null check covers the case where no project is open.
            SystemInstances.Engine.Projects.PrimaryProject?.Close();
            Run("new-project", "Module");
            Run("import-device-description", "-", Path.Combine(Path.GetDirectoryName(typeof(OptionModuleMenusTests).Assembly.Location), "CustomMenusData", "module.devdesc.xml"));
            Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "Module", "4096", "1060 0310", "1.0.0.0");
            Run("add-object", "6BAD73AF-DCFC-478E-9708-16E82602A081", App, "Custom Menus");
            var editor = (CustomMenuEditor2)HostVerbs.OpenEditor("Custom Menus", out IEditorViewFactory _);
            // The object is fetched again on each call, so every assert sees its state after the
            // clicks just performed.
            ICustomMenu Menu18() => ((ICustomMenuCollections)SystemInstances.ObjectMgr.GetObjectToRead(Program.Project, Program.Find(App + "/Custom Menus").ObjectGuid).Object).GetMenu(18);
            try
            {
                Run("click", "btnAdd");
                Run("click", "btnAdd");
                // Gain and Offset come from the module's description; the two clicks add numbered
                // parameters after them, Parameter_3 and Parameter_4.
                Assert.Equal(new[] { "Gain", "Offset", "Parameter_3", "Parameter_4" }, Menu18().ParametersList.Values.Select(p => p.ParameterName));
                Run("click", "btnReset");
                Run("click", "btnAdd");
                // After Reset, one click yields Parameter_3 again. So Reset dropped the added
                // parameters, and numbering restarts after the description's two.
                Assert.Equal(new[] { "Gain", "Offset", "Parameter_3" }, Menu18().ParametersList.Values.Select(p => p.ParameterName));
            }
            finally
            {
                ((Frame)SystemInstances.Engine.Frame).Close(editor);
                SystemInstances.Engine.Frame = null;
                SystemInstances.ObjectMgr.RemoveObject(Program.Project, Program.Find(App + "/Custom Menus").ObjectGuid);
            }
        }

        /// <summary>Opened again once menu 18 holds its parameters, the editor counts in the drive menu (30) only the drive
        /// menu's own, so a new parameter takes the one INT place of its storage.</summary>
        [Fact]
        public void TheDriveMenuCountsOnlyItsOwnParameters()
        {
            const string App = "Module/Plc Logic/Application";
            SystemInstances.Engine.Projects.PrimaryProject?.Close();
            Run("new-project", "Module");
            Run("import-device-description", "-", Path.Combine(Path.GetDirectoryName(typeof(OptionModuleMenusTests).Assembly.Location), "CustomMenusData", "module.devdesc.xml"));
            Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "Module", "4096", "1060 0310", "1.0.0.0");
            Run("add-object", "6BAD73AF-DCFC-478E-9708-16E82602A081", App, "Custom Menus");
            var editor = (CustomMenuEditor2)HostVerbs.OpenEditor("Custom Menus", out IEditorViewFactory _);
            try
            {
                Run("click", "btnAdd");
                ((Frame)SystemInstances.Engine.Frame).Close(editor);
                editor = (CustomMenuEditor2)HostVerbs.OpenEditor("Custom Menus", out IEditorViewFactory _);
                Run("set-value", "cboMenuNumbers", "30");
                Run("click", "btnAdd");
                ICustomMenu menu = ((ICustomMenuCollections)SystemInstances.ObjectMgr.GetObjectToRead(Program.Project, Program.Find(App + "/Custom Menus").ObjectGuid).Object).GetMenu(30);
                // Assert.Single also fails if menu 18's parameters had been counted into menu 30;
                // the one new parameter takes the Volatile INT storage.
                ICustomParameter parameter = Assert.Single(menu.ParametersList.Values);
                Assert.Equal(StorageTypeOptions.Volatile, parameter.StorageType);
                Assert.Equal(DataTypeOptions.INT, parameter.DataType);
            }
            finally
            {
                ((Frame)SystemInstances.Engine.Frame).Close(editor);
                SystemInstances.Engine.Frame = null;
                SystemInstances.ObjectMgr.RemoveObject(Program.Project, Program.Find(App + "/Custom Menus").ObjectGuid);
            }
        }
    }
}
