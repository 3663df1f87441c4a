using System;
using System.Collections;
using System.IO;
using System.Linq;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.ToolBox;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualElemRepository;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>The visual editor's (069) tool box: the element types installed in the repository (071).</summary>
    [Collection("Host")]
    public class VisualEditorToolBoxTests
    {
        [Fact]
        public void TheToolBoxOffersEachElementInstalledForTheActiveProfileButThoseTheTargetLacks()
        {
            string dir = Path.Combine(Path.GetTempPath(), "visutoolbox-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "ToolBoxTest.profile"), "Version\t99.0\n");
            File.WriteAllText(Path.Combine(dir, "ToolBoxTest.elements"),
                "TbLamp\tSignal lamp\tVisuLamps, 1.0.0.0 (Example)\t\nTbMeter\tMeter\tVisuElems, 4.1.0.0 (System)\t\nTbGauge\tGauge\tVisuElems, 4.1.0.0 (System)\t\n");
            var repository = (IVisualElementRepository)ComponentManager.Singleton.GetSystemInstanceOrCreate(new Guid("0C6B5A49-3D28-4E17-9F06-8A7B6C5D4E31"));
            IRepositorySource source = repository.Sources.AddRepositorySource("ToolBoxTest", dir, false);
            try
            {
                var notAvailable = new Hashtable { { "TbGauge", null } };
                ToolboxItems items = VisualObjectManager.Singleton.GetAvailableToolBoxItems(null, false, new Hashtable(), new Hashtable(), notAvailable, new Hashtable(), null, 100, false);
                Assert.Equal(new[] { "Signal lamp", "Meter" }, items.Items.Select(i => i.Name).Where(n => n == "Signal lamp" || n == "Meter" || n == "Gauge"));
                Assert.Equal("TbLamp", ((VisualElemToolBoxItem)items.Items.First(i => i.Name == "Signal lamp")).ElementIdentification.TypeName);

                // A dropped item makes its element through the host's element component, with the id given, twice.
                var lamp = (VisualElemToolBoxItem)items.Items.First(i => i.Name == "Signal lamp");
                var meter = (VisualElemToolBoxItem)items.Items.First(i => i.Name == "Meter");
                var first = (_3S.ElreVia.VisualElem.IVisualElem6)VisualObjectManager.Singleton.CreateElementFromToolbox(lamp, null, 7, null, false, null, null);
                var second = (_3S.ElreVia.VisualElem.IVisualElem6)VisualObjectManager.Singleton.CreateElementFromToolbox(meter, null, 8, null, false, null, null);
                Assert.Equal(new object[] { "TbLamp", "Signal lamp", 7 }, new object[] { first.TypeName, first.InstanceName, first.Id });
                Assert.Equal(new object[] { "TbMeter", "Meter", 8 }, new object[] { second.TypeName, second.InstanceName, second.Id });
                Assert.NotEqual(first.Identification, second.Identification);
            }
            finally
            {
                repository.Sources.RemoveRepositorySource(source, true);
            }
        }
    }
}
