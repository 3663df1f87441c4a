/*
 * Builds a project whose application has a library manager holding a local library and an
 * unresolvable one. It adds a visualization and fills it by script with one frame that names
 * Header and Local and opens a dialog of VisuDialogs. It then drives the import updater through
 * the runner's call verb: construction with the project handle, AddVisualization, and
 * ExecuteUpdates while the library project is open. Finally it checks the frame's contained
 * visualizations, the language models that were put, and the library list.
 */
using System;
using System.IO;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Host;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualObject;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>The visualization object's import update (072) as an import calls it, once the project's libraries are loaded.</summary>
    [Collection("Host")]
    public class VisuProjectImportUpdaterTests
    {
        [Fact]
        public void FramesGetTheirLibrarysNameAndADialogReferenceAddsTheDialogsLibrary()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            // The library project holds one object named Header, which the updater can find once
            // this file is opened below.
            File.WriteAllText(Path.Combine(dir, "Util.library"), "<Project><Object Name=\"Header\" Type=\"{7C48E5FD-7511-4B41-A383-7D950227615F}\" /></Project>");
            HostRunner.Program.Run("new-project", "Visu");
            HostRunner.Program.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "PLC", "4096", "1000 0010");
            HostRunner.Program.Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App");
            HostRunner.Program.Run("create", "9F8E7D6C-5B4A-4093-C2B1-A09E8D7C6B5A", "PLC/App", "Libraries");
            HostRunner.Program.Run("add-library", "PLC/App/Libraries", Path.Combine(dir, "Util.project"));
            // A reference with no file behind it; the update still completes with it in the list.
            HostRunner.Program.Run("add-library", "PLC/App/Libraries", "Missing, 1.0.0.0 (Acme)");
            HostRunner.Program.Run("add-object", "0F0E35E5-58B9-4D14-BD89-8EFA76F5FEB4", "PLC/App", "MainVisu");
            int h = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            Guid visu = HostRunner.Program.Find("PLC/App/MainVisu").ObjectGuid;
            // An imported frame (the README's script) naming Header and Local and opening a dialog of VisuDialogs.
            string script = Path.Combine(Path.GetDirectoryName(typeof(VisuProjectImportUpdaterTests).Assembly.Location), "ScriptData", "visu_imported_frame.py");
            HostRunner.Program.Run("run-script", script, visu.ToString(), "VisuDialogs.Numpad", "Header", "Local");

            // The import makes the updater; the project's libraries are then loaded (the handler it attached runs once).
            HostRunner.Program.Run("call", "$u=PELTELOR.ElreVia.VisualObject.VisuProjectImportUpdater", "new", h.ToString());
            IProject library = SystemInstances.Engine.Projects.OpenProject(Path.Combine(dir, "Util.library"));
            try
            {
                HostRunner.Program.Run("call", "$u", "AddVisualization", "PLC/App/MainVisu");
                // It ends by putting the visualization's language model: the code generation reads each element.
                HostRunner.Program.Run("call", "$u", "ExecuteUpdates");
            }
            finally
            {
                // Closed even when a step fails, so the open library does not carry over into the
                // next test of the Host collection.
                library.Close();
            }
            var visualObject = (IVisualObject)SystemInstances.ObjectMgr.GetObjectToRead(h, visu).Object;
            var frame = (IVisualFrameInfo3)visualObject.VisualElemList.Single().FrameInformation;
            // Header is qualified with the library path plus ".Header"; Local matches no library
            // and stays unqualified.
            Assert.Equal(new[] { Path.Combine(dir, "Util.project") + ".Header", "Local" }, frame.ContainedVisualizations);
            Assert.Contains(((LanguageModelManager)SystemInstances.LanguageModelMgr).PutModels, m => m.Key == visualObject);
            var libraries = (_3S.ElreVia.LibManObject.ILibManObject)SystemInstances.ObjectMgr.GetObjectToRead(h, HostRunner.Program.Find("PLC/App/Libraries").ObjectGuid).Object;
            // The dialog reference adds VisuDialogs to the library manager, which reports its name
            // with the # prefix.
            Assert.Contains("#VisuDialogs", libraries.GetAllLibraries(false).Select(l => l.Name));
        }
    }
}
