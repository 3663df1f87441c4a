/*
 * Runs the visual element repository end to end through HostRunner. An element library is built
 * from compiled POUs and read into a source. An old archive's item is restored as a source. The
 * repository and placeholder commands work against the profiles and extensions that ProfilesSource
 * writes, and the repository dialog installs and removes an HTML5 control. The repository instance
 * outlives each test, so every test removes the source it added in finally. Answer gives overwrite
 * prompts a preset result and records the item it was asked about.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.ProjectArchive;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.LibManObject;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using Xunit;
using Run = HostRunner.Program;

namespace ElreVia.Tests
{
    /// <summary>The visual element repository (071) as the host joins it: its system instance.</summary>
    [Collection("Host")]
    public class VisualElemRepositoryTests
    {
        [Fact]
        public void ElementsOfTheElementLibrariesAreInstalledFoundByTypeAndDroppedWithTheirLibrary()
        {
            string dir = Path.Combine(Path.GetTempPath(), "visurepo-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // lamp and gauge carry the 'VisualElement' attribute and helper does not. Only lamp
            // has a 'Name', so gauge's element is named after its POU, Gauge.
            File.WriteAllText(Path.Combine(dir, "lamp.st"), "{attribute 'VisualElement'}\n{attribute 'Name' := 'Signal lamp'}\nPROGRAM Lamp\nVAR bOn : BOOL; END_VAR\nbOn := TRUE;\nEND_PROGRAM\n");
            File.WriteAllText(Path.Combine(dir, "gauge.st"), "{attribute 'VisualElement'}\nPROGRAM Gauge\nVAR n : INT; END_VAR\nn := n + 1;\nEND_PROGRAM\n");
            File.WriteAllText(Path.Combine(dir, "helper.st"), "PROGRAM Helper\nVAR n : INT; END_VAR\nn := 1;\nEND_PROGRAM\n");
            // The library's project is open: its POUs with the attribute 'VisualElement' are its elements.
            Run.Run("new-project", "VisuGauges");
            Run.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "PLC", "4096", "1000 0010");
            Run.Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App");
            foreach (string pou in new[] { "lamp", "gauge", "helper" })
                Run.Run("compile", "D606AFCB-1826-4FE0-B6D4-B9E285176C8D", Path.Combine(dir, pou + ".st"), "PLC/App");
            Run.Run("install-library", "VisuGauges, 1.0.0.0 (Example)", "VisuElements=true");
            var repository = (IVisualElementRepository)ComponentManager.Singleton.GetSystemInstanceOrCreate(new Guid("0C6B5A49-3D28-4E17-9F06-8A7B6C5D4E31"));
            // The root of source Gauges is a subfolder of dir that does not exist yet.
            IRepositorySource source = repository.Sources.AddRepositorySource("Gauges", Path.Combine(dir, "Gauges"), false);
            try
            {
                // Source names clash regardless of case: "gauges" is refused while "Gauges"
                // exists, even though the folder differs.
                Assert.Throws<ArgumentException>(() => repository.Sources.AddRepositorySource("gauges", dir, false));
                int percent = 0;
                // UpdateEx reports progress through the callback, and the last report must be 100.
                repository.UpdateEx(source, "Standard", false, p => percent = p, false, null, null);
                Assert.Equal(100, percent);
                // Element lookup ignores case, and the element's name comes from the 'Name'
                // attribute.
                IVisualElementIdentification lamp = repository.FindInstalledElement("LAMP");
                Assert.Equal("Signal lamp", lamp.Name);
                Assert.Equal("VisuGauges, 1.0.0.0 (Example)", lamp.InstallationLibrary);
                Assert.Equal("Gauges", lamp.Source.Name);
                Assert.Equal("Gauge", repository.FindInstalledElement("Gauge").Name);
                Assert.Null(repository.FindInstalledElement("Helper"));
                // An element uninstalled from the profile is found no more; uninstalled again, it is refused.
                File.WriteAllText(Path.Combine(source.RootFolder, "Standard.profile"), "Version\t1.0\n");
                IVisualizationProfile standard = VisualProfileManager.Singleton.FindNewestProfile();
                repository.UninstallElement(source, standard, lamp);
                Assert.Null(repository.FindInstalledElement("Lamp"));
                // The element is no longer installed, so uninstalling it again throws
                // ArgumentException.
                Assert.Throws<ArgumentException>(() => repository.UninstallElement(source, standard, lamp));

                // Another version of the library replaces the one the elements came from.
                Run.Run("install-library", "VisuGauges, 2.0.0.0 (Example)", "VisuElements=true");
                Assert.False(repository.CheckConsistency(source.RootFolder, source.Name, out string[] messages));
                Assert.Single(messages);
                Assert.Null(repository.FindInstalledElement("Gauge"));
                Assert.True(repository.CheckConsistency(source.RootFolder, source.Name, out messages));
                Assert.Null(messages);
            }
            finally
            {
                repository.Sources.RemoveRepositorySource(source, true);
                Directory.Delete(dir, true);
            }
        }
    
        /// <summary>
        /// Records the item it was asked about, which is the source name, and answers with Result.
        /// </summary>
        private sealed class Answer : IExtractProjectArchiveNotifyHandler
        {
            public PromptOverwriteResult Result;
            public string Asked;

            public PromptOverwriteResult PromptOverwrite(string stItemOrFile, string stAdditionalText)
            {
                Asked = stItemOrFile;
                return Result;
            }
        }

        [Fact]
        public void AnOldArchiveRestoresItsRepositoryFolderAsASourceAskingBeforeItReplacesOne()
        {
            string dir = Path.Combine(Path.GetTempPath(), "visuarchive-" + Guid.NewGuid().ToString("N"));
            // The archive holds only Standard.elements, with one row for Dial from VisuDials
            // 1.0.0.0.
            var zip = new MemoryStream();
            using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
            using (var writer = new StreamWriter(archive.CreateEntry("Standard.elements").Open(), Encoding.UTF8))
                writer.Write("Dial\tDial\tVisuDials, 1.0.0.0 (Example)\t\n");
            // The item id joins name, folder, False and 0 with bars and then escapes them. The
            // category reads the display name back from the id and refuses a bare "Restored" with
            // ArgumentException.
            string id = EscapeHelper.EscapePathChars("Restored|" + Path.Combine(dir, "Restored") + "|False|0");
            var category = (IProjectArchiveCategory)ComponentManager.Singleton.CreateInstance(new Guid("676094E5-7793-40e2-B152-23D7405508BB"));
            var repository = (IVisualElementRepository)ComponentManager.Singleton.GetSystemInstanceOrCreate(new Guid("0C6B5A49-3D28-4E17-9F06-8A7B6C5D4E31"));
            var answer = new Answer { Result = PromptOverwriteResult.No };
            try
            {
                Assert.Empty(category.GetArchiveItemIds(1));
                Assert.Equal("Restored", category.GetArchiveItemDisplayName(id));
                Assert.Throws<ArgumentException>(() => category.GetArchiveItemDisplayName("Restored"));
                // Each extraction reads a fresh stream over the zip bytes. The first one finds no
                // source named Restored, so nothing is asked.
                Assert.True(category.ExtractArchiveItem("P.project", id, new MemoryStream(zip.ToArray()), answer));
                // FinishArchiveItems gets the extracted ids; the element is looked up only after
                // it.
                category.FinishArchiveItems("P.project", new[] { id });
                Assert.Null(answer.Asked);
                Assert.Equal("VisuDials, 1.0.0.0 (Example)", repository.FindInstalledElement("dial").InstallationLibrary);
                // A source of the name exists now: the user is asked, and "No" keeps it.
                File.Delete(Path.Combine(dir, "Restored", "Standard.elements"));
                // With the elements file deleted, a Dial found later can only come from a new
                // extraction. Answered No, Extract returns false, Asked holds "Restored" and Dial
                // stays unknown.
                Assert.False(category.ExtractArchiveItem("P.project", id, new MemoryStream(zip.ToArray()), answer));
                Assert.Equal("Restored", answer.Asked);
                Assert.Null(repository.FindInstalledElement("Dial"));
                answer.Result = PromptOverwriteResult.Yes;
                Assert.True(category.ExtractArchiveItem("P.project", id, new MemoryStream(zip.ToArray()), answer));
                Assert.Equal("Dial", repository.FindInstalledElement("Dial").Name);
            }
            finally
            {
                // ArchiveSource finds the restored source by its name; if the test failed before
                // the source existed, the pattern gives false and nothing is removed.
                if (ArchiveSource("Restored", repository) is IRepositorySource restored)
                    repository.Sources.RemoveRepositorySource(restored, true);
            }
        }

        private static IVisualElementRepository Repository =>
            (IVisualElementRepository)ComponentManager.Singleton.GetSystemInstanceOrCreate(new Guid("0C6B5A49-3D28-4E17-9F06-8A7B6C5D4E31"));

        /// <summary>A source holding two profiles (interface 2.1 and 2.0) and two extensions (made for 2.0 and 3.0).</summary>
        private static IRepositorySource ProfilesSource(string dir)
        {
            string folder = Path.Combine(dir, "Profiles");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "Standard.profile"), "Version\t3.5.16.0\nInterfaceVersion\t2.1\nLibrary\tVisuElems, 4.1.0.0 (System)\tPlaceholder\n" +
                "Library\tVisuLamps, 1.0.0.0 (Example)\tPlaceholder\nLibrary\tVisuElemBase, 4.1.0.0 (System)\tFix\n");
            File.WriteAllText(Path.Combine(folder, "Old.profile"), "Version\t3.5.10.0\nInterfaceVersion\t2.0\nLibrary\tVisuElems, 4.0.0.0 (System)\tPlaceholder\n");
            File.WriteAllText(Path.Combine(folder, "Trends.extension"), "InterfaceVersion\t2.0\n");
            File.WriteAllText(Path.Combine(folder, "Future.extension"), "InterfaceVersion\t3.0\n");
            File.WriteAllText(Path.Combine(folder, "Trends.elements"), "Meter\tMeter\tVisuTrends, 1.0.0.0 (Example)\t\nDial\tDial\tVisuDials, 9.0.0.0 (Example)\t\n");
            return Repository.Sources.AddRepositorySource("Profiles", folder, false);
        }

        [Fact]
        public void TheRepositoryCommandDropsElementsOfMissingLibrariesThenShowsTheExtensionsThatFitTheProfile()
        {
            string dir = Path.Combine(Path.GetTempPath(), "visuprofiles-" + Guid.NewGuid().ToString("N"));
            // VisuTrends is installed so that Meter keeps its row through the check.
            Run.Run("install-library", "VisuTrends, 1.0.0.0 (Example)");
            IRepositorySource source = ProfilesSource(dir);
            TextWriter console = Console.Out;
            var output = new StringWriter();
            try
            {
                // Sets up the dialog that the command opens: its arguments set _cbProfile to
                // Standard and press _btnClose.
                Run.Run("dialog", Path.Combine(dir, "repository.png"), "_cbProfile=Standard", "_btnClose");
                // Console output is captured from here. The dialog's text is asserted only after
                // finally has restored Console.Out and removed the source.
                Console.SetOut(output);
                Assert.True(Run.Run("run-command", "3841219E-E84B-4C48-BC1D-1384B84A4DC6"));
                // The check dropped the element whose library is not installed before the dialog opened.
                Assert.Equal(new[] { "Meter\tMeter\tVisuTrends, 1.0.0.0 (Example)\t" }, File.ReadAllLines(Path.Combine(source.RootFolder, "Trends.elements")));
            }
            finally
            {
                Console.SetOut(console);
                _3S.ElreVia.Core.SystemInstances.Engine.Frame = null;
                Repository.Sources.RemoveRepositorySource(source, true);
                Directory.Delete(dir, true);
            }
            string shown = output.ToString();
            // For the Standard profile, with interface 2.1, Trends (made for 2.0) is shown as
            // active and Future (made for 3.0) is not. Dial is missing because its row was
            // dropped.
            Assert.Contains("Trends (active)", shown);
            Assert.Contains("Meter | VisuTrends, 1.0.0.0 (Example)", shown);
            Assert.DoesNotContain("Future", shown);
            Assert.DoesNotContain("Dial |", shown);
        }

        [Fact]
        public void ThePlaceholderCommandAddsTheProfilesLibrariesThatAreNotFixedAndRefusesOnesThatDoNotResolve()
        {
            string dir = Path.Combine(Path.GetTempPath(), "visuplaceholders-" + Guid.NewGuid().ToString("N"));
            IRepositorySource source = ProfilesSource(dir);
            var command = (IStandardCommand)ComponentManager.Singleton.CreateInstance(new Guid("8DE1B44E-6065-4fd8-8E10-490EA0168F7C"));
            try
            {
                // The project lies inside dir, so deleting dir in finally removes it too.
                Run.Run("new-project", Path.Combine(dir, "VisuLamps"));
                Run.Run("install-library", "VisuElems, 4.1.0.0 (System)");
                Run.Run("install-library", "VisuLamps, 1.0.0.0 (Example)");
                // Only an element library's project (its project information says so) takes the profile's libraries.
                Assert.False(command.Enabled);
                // Creates the project information object and sets VisuElements to true; after that
                // the command is enabled.
                Run.Run("create", "3B1C6E2A-8D4F-4A7B-9E05-6C2D8F1A4B73", "-", "Project Information");
                Run.Run("call", "/Project Information", "PutValue", "VisuElements", "true");
                Assert.True(command.Enabled);
                // Profile names match regardless of case. VisuElemBase is marked Fix and is left
                // out, so the library manager ends with #VisuElems and #VisuLamps, in the
                // profile's order.
                command.ExecuteBatch(new[] { "standard" });
                var libraries = ((ILibManObject)_3S.ElreVia.Core.SystemInstances.ObjectMgr.GetObjectToRead(_3S.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Handle,
                    HostRunner.Program.Find("Library Manager").ObjectGuid).Object).GetAllLibraries(false);
                Assert.Equal(new[] { "#VisuElems", "#VisuLamps" }, Array.ConvertAll(libraries, l => l.Name));
                // The VisuLamps placeholder resolves to the installed 1.0.0.0.
                Assert.Equal("VisuLamps, 1.0.0.0 (Example)", ((IPlaceholderLibManItem)libraries[1]).EffectiveResolution.DisplayName);
                // An unknown profile name and an empty argument list are both refused.
                Assert.Throws<ProfileNotFoundException>(() => command.ExecuteBatch(new[] { "Nope" }));
                Assert.Throws<BatchTooFewArgumentsException>(() => command.ExecuteBatch(new string[0]));
                // The old profile names a version of VisuElems that is not installed.
                Assert.Throws<LibraryPlaceholdersNotResolvedException>(() => command.ExecuteBatch(new[] { "Old" }));
            }
            finally
            {
                Repository.Sources.RemoveRepositorySource(source, true);
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void TheInstalledElementsPageListsTheProfilesElementsAndInstallsAndUninstallsHtml5Controls()
        {
            string dir = Path.Combine(Path.GetTempPath(), "visuhtml5-" + Guid.NewGuid().ToString("N"));
            IRepositorySource source = ProfilesSource(dir);
            // Replaces Standard.elements, so the profile lists only Lamp, shown as Signal lamp.
            File.WriteAllText(Path.Combine(source.RootFolder, "Standard.elements"), "Lamp\tSignal lamp\tVisuLamps, 1.0.0.0 (Example)\t\n");
            // An HTML5 control outside the source: a description XML that names Gauge5, with a
            // script beside it. Installing copies the folder under Html5Controls in the source
            // root.
            Directory.CreateDirectory(Path.Combine(dir, "Gauge5"));
            string description = Path.Combine(dir, "Gauge5", "Gauge5.html5control.xml");
            File.WriteAllText(description, "<Html5Control><General><Name>Gauge5</Name><Company>Example</Company><Version>1.2.0</Version></General></Html5Control>");
            File.WriteAllText(Path.Combine(dir, "Gauge5", "gauge.js"), "function draw() {}");
            try
            {
                Assert.True(Run.Run("call", "$dlg=PELTELOR.ElreVia.VisualElemRepository.RepositoryDialog", "new"));
                Assert.True(Run.Run("window", "Repository"));
                // Last picks the most recently opened RepositoryDialog.
                Form window = System.Windows.Forms.Application.OpenForms.OfType<RepositoryDialog>().Last();
                var profiles = (ComboBox)window.Controls.Find("_cbProfile", true)[0];
                profiles.SelectedItem = profiles.Items.Cast<object>().Single(p => p.ToString() == "Standard");
                var list = (TreeTableView)window.Controls.Find("_treeTableView", true)[0];
                // Selects the first row whose first cell equals the name; First throws if no such
                // row is shown.
                void Select(string name) => list.Nodes.First(n => n.CellValues[0].ToString() == name).Selected = true;
                Select("Signal lamp");
                // Without the visual element toolkit's licence a profile's elements are not uninstalled.
                Assert.Throws<InvalidOperationException>(() => Run.Run("click", "_uninstallButton"));
                ((CheckBox)window.Controls.Find("_chkHtml5", true)[0]).Checked = true;
                // With _chkHtml5 checked, the install click is given the Open dialog's file name,
                // which is the description's path. The script must then exist in the installed
                // copy.
                Assert.True(Run.Run("click", "_installButton", "Open", "File name=" + description));
                string installed = Path.Combine(source.RootFolder, "Html5Controls", "Gauge5");
                Assert.True(File.Exists(Path.Combine(installed, "gauge.js")));
                Select("Gauge5");
                // Uninstalling the selected Gauge5 deletes its installed folder.
                Assert.True(Run.Run("click", "_uninstallButton"));
                Assert.False(Directory.Exists(installed));
            }
            finally
            {
                Run.Run("call", "$dlg", "Close");
                Repository.Sources.RemoveRepositorySource(source, true);
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// Compares names exactly, with case; returns null when no source matches.
        /// </summary>
        private static IRepositorySource ArchiveSource(string stName, IVisualElementRepository repository)
        {
            foreach (IRepositorySource source in repository.Sources)
            {
                if (source.Name == stName)
                    return source;
            }
            return null;
        }
    }
}
