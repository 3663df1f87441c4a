using System;
using System.IO;
using _3S.ElreVia.Core.Components;
using PELTELOR.ElreVia.VisualElemRepository;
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
            IRepositorySource source = repository.Sources.AddRepositorySource("Gauges", Path.Combine(dir, "Gauges"), false);
            try
            {
                Assert.Throws<ArgumentException>(() => repository.Sources.AddRepositorySource("gauges", dir, false));
                int percent = 0;
                repository.UpdateEx(source, "Standard", false, p => percent = p, false, null, null);
                Assert.Equal(100, percent);
                IVisualElementIdentification lamp = repository.FindInstalledElement("LAMP");
                Assert.Equal("Signal lamp", lamp.Name);
                Assert.Equal("VisuGauges, 1.0.0.0 (Example)", lamp.InstallationLibrary);
                Assert.Equal("Gauges", lamp.Source.Name);
                Assert.Equal("Gauge", repository.FindInstalledElement("Gauge").Name);
                Assert.Null(repository.FindInstalledElement("Helper"));

                // Another version of the library replaces the one the elements came from.
                Run.Run("install-library", "VisuGauges, 2.0.0.0 (Example)", "VisuElements=true");
                Assert.False(repository.CheckConsistency(source.RootFolder, source.Name, out string[] messages));
                Assert.Equal(2, messages.Length);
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
    }
}
