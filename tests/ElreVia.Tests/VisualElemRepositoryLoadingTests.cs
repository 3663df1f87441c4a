/*
 * Drives the visual element repository's internal classes by reflection against a host built up
 * through HostRunner commands. A test first creates a project or installs libraries with Run.Run.
 * It then builds a repository type by name with New, and reads its properties with Get or invokes
 * its methods with Call. The class belongs to the "Host" collection, so xUnit runs its tests one
 * at a time. Each test removes its folders, loaded libraries or sources in finally. Zip,
 * ProfileInfo and WriteTemp build the archives that the restore test extracts.
 */
using System;
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.LibManObject;
using _3S.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.VisualElemRepository;
using Xunit;
using Run = HostRunner.Program;

namespace ElreVia.Tests
{
    /// <summary>The visual element repository's (071) library reading, loading with placeholders and profile restoring, as the host joins them.</summary>
    [Collection("Host")]
    public class VisualElemRepositoryLoadingTests
    {
        /// <summary>
        /// New looks up the repository's non-public types by name in this assembly.
        /// </summary>
        private static readonly Assembly Part = typeof(RepositoryDialog).Assembly;

        /// <summary>
        /// The type name is relative to the PELTELOR.ElreVia.VisualElemRepository namespace, so a
        /// name such as "Profiles.VisualizationProfile" reaches the sub-namespace. GetType with
        /// true throws on an unknown name instead of returning null. The binding flags let a
        /// non-public constructor be chosen to fit the arguments, and a constructor's exception
        /// arrives wrapped in TargetInvocationException.
        /// </summary>
        private static object New(string stClass, params object[] args) =>
            Activator.CreateInstance(Part.GetType("PELTELOR.ElreVia.VisualElemRepository." + stClass, true), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args, null);

        private static object Get(object obj, string stProperty) => obj.GetType().GetProperty(stProperty).GetValue(obj);

        /// <summary>Calls the public method; what it throws, unwrapped.</summary>
        private static object Call(object obj, string stMethod, params object[] args)
        {
            // The overload is found from the runtime types of the arguments, so no argument may be
            // null, and true matches a Boolean parameter.
            try
            {
                return obj.GetType().GetMethod(stMethod, args.Select(a => a.GetType()).ToArray()).Invoke(obj, args);
            }
            catch (TargetInvocationException e)
            {
                // Rethrowing the inner exception lets Assert.Throws match the repository's own
                // exception type rather than the reflection wrapper.
                throw e.InnerException;
            }
        }

        private static IVisualElementRepository Repository =>
            (IVisualElementRepository)ComponentManager.Singleton.GetSystemInstanceOrCreate(new Guid("0C6B5A49-3D28-4E17-9F06-8A7B6C5D4E31"));

        [Fact]
        public void TheLibraryReaderListsTheElementsOfTheNewestElementLibraryAndUnloadsItAgain()
        {
            string dir = Path.Combine(Path.GetTempPath(), "visuread-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // Only lamp.st carries the 'VisualElement' attribute, so ReadLamp is the one element
            // expected, named by its 'Name' attribute.
            File.WriteAllText(Path.Combine(dir, "lamp.st"), "{attribute 'VisualElement'}\n{attribute 'Name' := 'Read lamp'}\nPROGRAM ReadLamp\nVAR bOn : BOOL; END_VAR\nbOn := TRUE;\nEND_PROGRAM\n");
            File.WriteAllText(Path.Combine(dir, "helper.st"), "PROGRAM ReadHelper\nVAR n : INT; END_VAR\nn := 1;\nEND_PROGRAM\n");
            Run.Run("new-project", "VisuReadLamps");
            Run.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "PLC", "4096", "1000 0010");
            Run.Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App");
            foreach (string pou in new[] { "lamp", "helper" })
                Run.Run("compile", "D606AFCB-1826-4FE0-B6D4-B9E285176C8D", Path.Combine(dir, pou + ".st"), "PLC/App");
            Run.Run("install-library", "Util, 3.5.0.0 (System)");
            Run.Run("install-library", "VisuReadLamps, 0.9.0.0 (Example)", "VisuElements=true");
            Run.Run("install-library", "VisuReadLamps, 1.0.0.0 (Example)", "VisuElements=true", "Util, 3.5.0.0 (System)");
            using (var dialog = new RepositoryDialog())
            {
                try
                {
                    object reader = New("CachingLibraryReader", false, true, dialog);
                    // CurrentData holds one entry per library read, and Single fails if both
                    // versions of VisuReadLamps were listed; the one kept must be 1.0.0.0.
                    object data = ((IEnumerable)Get(reader, "CurrentData")).Cast<object>().Single(d => ((IManagedLibrary)Get(d, "Library")).Title == "VisuReadLamps");
                    Assert.Equal("VisuReadLamps, 1.0.0.0 (Example)", ((IManagedLibrary)Get(data, "Library")).DisplayName);
                    IVisualElementIdentification lamp = ((IVisualElementIdentification[])Get(data, "FoundElements")).Single();
                    Assert.Equal("Read lamp", lamp.Name);
                    Assert.Equal(new[] { "Util, 3.5.0.0 (System)" }, lamp.AdditionalLibraries);
                    // The libraries it loaded into the project for reading are gone again, with the library manager it added.
                    IProject project = SystemInstances.Engine.Projects.PrimaryProject;
                    // An object whose stub type implements ILibManObject would be a library
                    // manager that stayed in the project after reading.
                    Assert.DoesNotContain(SystemInstances.ObjectMgr.GetAllObjects(project.Handle), g => typeof(ILibManObject).IsAssignableFrom(SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, g).ObjectType));
                    // New calls Activator directly, not through Call, so the wrapper is unwrapped
                    // here to expose the ArgumentNullException.
                    Assert.Throws<ArgumentNullException>(() => { try { New("CachingLibraryReader", false, true, null); } catch (TargetInvocationException e) { throw e.InnerException; } });
                }
                finally
                {
                    Directory.Delete(dir, true);
                }
            }
        }

        [Fact]
        public void ALibraryIsLoadedWithThePlaceholdersItsMainLibraryDefinesAndRefusedWithoutThem()
        {
            // Only VisuLoadElems is installed with an extra argument that names VisuLoadBase
            // between '#' signs followed by a GUID. VisuLoadElems is the main library under which
            // the load succeeds.
            Run.Run("new-project", "VisuLoading");
            Run.Run("install-library", "VisuLoadBase, 1.0.0.0 (Example)");
            Run.Run("install-library", "VisuLoadElems, 1.0.0.0 (Example)", "#VisuLoadBase#{5E0B7C3A-2F41-4D8E-9A6B-1C3D5E7F9A20}");
            Run.Run("install-library", "VisuLoadLamps, 1.0.0.0 (Example)");
            // All four calls share one helper, and UndoAll runs on it in finally whether or not
            // the asserts pass.
            object helper = New("LoadingStuffHelper");
            object Definitions(string stMain) => New("Profiles.LibraryPlaceholderDefinitions", stMain);
            try
            {
                Call(helper, "AssureLibraryLoadedWithDependencies", "VisuLoadLamps, 1.0.0.0 (Example)", true, Definitions("VisuLoadElems, 1.0.0.0 (Example)"));
                // An uninstalled version is refused, and the message quotes the full display name
                // that was asked for.
                Assert.Equal("The library 'VisuLoadLamps, 2.0.0.0 (Example)' is not available.",
                    Assert.Throws<InvalidOperationException>(() => Call(helper, "AssureLibraryLoadedWithDependencies", "VisuLoadLamps, 2.0.0.0 (Example)", true, Definitions("VisuLoadElems, 1.0.0.0 (Example)"))).Message);
                Assert.Throws<MainLibraryNoPlaceholderReplacementsException>(() => Call(helper, "AssureLibraryLoadedWithDependencies", "VisuLoadLamps, 1.0.0.0 (Example)", true, Definitions("VisuLoadBase, 1.0.0.0 (Example)")));
                Assert.Throws<MainLibraryNotInstalledException>(() => Call(helper, "AssureLibraryLoadedWithDependencies", "VisuLoadLamps, 1.0.0.0 (Example)", true, Definitions("VisuLoadElems, 9.0.0.0 (Example)")));
            }
            finally
            {
                Call(helper, "UndoAll");
            }
        }

        /// <summary>The files (name, then text or bytes) zipped.</summary>
        [Fact]
        public void TheProjectOptionsAreSavedIntoTheWorkspaceObjectWhenTheModificationEnds()
        {
            // Writes Profile=Standard under the VisualElementRepository key of the project option
            // root. Disposing a new ProjectOptionsModifyHelper then ends the modification, which
            // is when the options are saved.
            Run.Run("new-project", "VisuOptions");
            SystemInstances.OptionStorage.GetRootKey(_3S.ElreVia.Core.Options.OptionRoot.Project).CreateSubKey("VisualElementRepository")["Profile"] = "Standard";
            ((IDisposable)New("ProjectOptionsModifyHelper")).Dispose();
            // The workspace object is read by its GUID; its OptionData is UTF-8 text holding the
            // serialized string value.
            int project = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            var workspace = (_3S.ElreVia.WorkspaceObject.IWorkspaceObject)SystemInstances.ObjectMgr.GetObjectToRead(project, new Guid("{6470A90F-B7CB-43ac-9AE5-94B2338B4573}")).Object;
            Assert.Contains("<Value Name=\"Profile\" Type=\"System.String\">Standard</Value>", Encoding.UTF8.GetString(workspace.OptionData));
        }

        /// <summary>
        /// Pairs of arguments give an entry name and its content. A byte array is written as it is,
        /// and anything else is cast to string and UTF-8 encoded. For example, ("Future.profile",
        /// "Version\t9.0\n", "profileinfo", bytes) yields two entries. An odd count throws on the
        /// last name.
        /// </summary>
        private static MemoryStream Zip(params object[] nameAndContent)
        {
            var zip = new MemoryStream();
            // leaveOpen true keeps zip alive after the archive is disposed. The archive finishes
            // writing on dispose, so ToArray must follow the using block.
            using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
            {
                for (int i = 0; i < nameAndContent.Length; i += 2)
                {
                    byte[] content = nameAndContent[i + 1] as byte[] ?? Encoding.UTF8.GetBytes((string)nameAndContent[i + 1]);
                    using (Stream entry = archive.CreateEntry((string)nameAndContent[i]).Open())
                        entry.Write(content, 0, content.Length);
                }
            }
            return new MemoryStream(zip.ToArray());
        }

        /// <summary>A profile's information in the host's archive form, naming the version of VisuElemBase.</summary>
        private static byte[] ProfileInfo(string stVersion)
        {
            object profile = New("Profiles.VisualizationProfile", WriteTemp("Library\tVisuElemBase, " + stVersion + " (System)\tFix\n"), null);
            var stream = new MemoryStream();
            LoadSaveHelper.SaveObject((_3S.ElreVia.Core.Storage.IArchivable)Get(profile, "ProfileInfo"), stream);
            return stream.ToArray();
        }

        private static string WriteTemp(string stText)
        {
            string file = Path.Combine(Path.GetTempPath(), "visuprofile-" + Guid.NewGuid().ToString("N") + ".profile");
            File.WriteAllText(file, stText);
            return file;
        }

        /// <summary>
        /// Answers every overwrite prompt with Result and keeps the additional text it was shown;
        /// Asked stays null while no prompt came.
        /// </summary>
        private sealed class Answer : IExtractProjectArchiveNotifyHandler
        {
            public PromptOverwriteResult Result;

            public string Asked;

            public PromptOverwriteResult PromptOverwrite(string stItemOrFile, string stAdditionalText)
            {
                Asked = stAdditionalText;
                return Result;
            }
        }

        [Fact]
        public void AProfileOrExtensionIsRestoredIntoASourceAskingBeforeItReplacesOneAndNeedsItsBaseLibrary()
        {
            // The folder is not created here, which is why finally checks that it exists before
            // deleting it.
            string dir = Path.Combine(Path.GetTempPath(), "visurestore-" + Guid.NewGuid().ToString("N"));
            Run.Run("install-library", "VisuElemBase, 4.7.0.0 (System)");
            Run.Run("install-library", "VisuRestored, 1.0.0.0 (Example)");
            var source = (RepositorySource)Repository.Sources.AddRepositorySource("Restore", dir, false);
            // No makes the second extraction of Standard, which finds the profile present, decline
            // and return false.
            var answer = new Answer { Result = PromptOverwriteResult.No };
            MemoryStream Standard() => Zip("Standard.profile", "Version\t3.5.17.0\n", "profileinfo", ProfileInfo("4.7.0.0"),
                "Standard.elements", "Spinner\tSpinner\tVisuRestored, 1.0.0.0 (Example)\t\nKnob\tKnob\tVisuKnobs, 1.0.0.0 (Example)\t\n");
            try
            {
                // The first restore asks nothing and returns true. "spinner" in lower case still
                // finds the element, now held by source Restore.
                Assert.True((bool)Call(New("ExtractionHelpVisuProfile", "Standard", Standard(), answer), "Extract", source));
                Assert.Equal("Restore", Repository.FindInstalledElement("spinner").Source.Name);
                // The element of a library that is not installed was dropped after the restore.
                Assert.Null(Repository.FindInstalledElement("Knob"));
                Assert.Null(answer.Asked);
                // Only the elements file is deleted, so the profile is still present. The next
                // extraction asks, answered No it returns false, and Spinner is no longer found.
                File.Delete(Path.Combine(dir, "Standard.elements"));
                Assert.False((bool)Call(New("ExtractionHelpVisuProfile", "Standard", Standard(), answer), "Extract", source));
                Assert.Equal("The repository source 'Restore' already holds the profile 'Standard'. Replace it?", answer.Asked);
                Assert.Null(Repository.FindInstalledElement("Spinner"));
                answer.Result = PromptOverwriteResult.Yes;
                Assert.True((bool)Call(New("ExtractionHelpVisuProfile", "Standard", Standard(), answer), "Extract", source));
                Assert.NotNull(Repository.FindInstalledElement("Spinner"));

                // An extension is named with its company and version; it is held under its title.
                Assert.True((bool)Call(New("ExtractionHelpVisuExtension", "Charts(Example, 2.0)", Zip("Charts.extension", "Version\t2.0\n",
                    "Charts.elements", "Chart\tChart\tVisuRestored, 1.0.0.0 (Example)\t\n"), answer), "Extract", source));
                // The extension named "Charts(Example, 2.0)" is held under the title Charts. The
                // one named for 3.0, whose archive says Version 2.0, is not extracted.
                Assert.Equal("Chart", Repository.FindInstalledElement("Chart").Name);
                Assert.False((bool)Call(New("ExtractionHelpVisuExtension", "Charts(Example, 3.0)", Zip("Charts.extension", "Version\t2.0\n"), answer), "Extract", source));

                // A profile made for a VisuElemBase that is not installed is refused.
                Assert.Throws<LibraryNotInstalledException>(() => Call(New("ExtractionHelpVisuProfile", "Future", Zip("Future.profile", "Version\t9.0\n", "profileinfo", ProfileInfo("9.9.0.0")), answer), "Extract", source));
            }
            finally
            {
                Repository.Sources.RemoveRepositorySource(source, true);
                if (Directory.Exists(dir))
                    Directory.Delete(dir, true);
            }
        }
    }
}
