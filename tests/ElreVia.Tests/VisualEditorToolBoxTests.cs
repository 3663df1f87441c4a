/*
 * Checks the visual editor's tool box against element types installed from a temporary repository
 * source: which items are offered, how a dropped item becomes an element, and what drawing or
 * dropping trend elements adds to the project. Each test writes a profile file and a tab-separated
 * element list into a new temp folder and registers that folder as a source of the element
 * repository. The first test then calls the visual object manager directly. The trend tests open
 * an editor on a new visualization and drive it through the host runner's mouse and call commands.
 * The finally blocks remove the source and clear the engine frame, because the Host collection's
 * tests share both.
 */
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
        /// <summary>The trend's declaration (an element found by its type's name has the signature compiled first): the
        /// Trace member's pragma names the host's trend packet provider.</summary>
        private const string TrendDeclaration = "m_sTrendRecording : STRING; {attribute 'InitialValueProvider' := '9E251D5E-4E79-46A3-B2D0-0F08D451C019'} Trace : DWORD;";

        [Fact]
        public void TheToolBoxOffersEachElementInstalledForTheActiveProfileButThoseTheTargetLacks()
        {
            // Each run gets its own folder, so files from an earlier run never reach the source.
            string dir = Path.Combine(Path.GetTempPath(), "visutoolbox-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "ToolBoxTest.profile"), "Version\t99.0\n");
            // One line per element: type name, tool-box name, library and an empty trailing field.
            // The assertions show that the second field becomes the item's Name and the first its
            // TypeName.
            File.WriteAllText(Path.Combine(dir, "ToolBoxTest.elements"),
                "TbLamp\tSignal lamp\tVisuLamps, 1.0.0.0 (Example)\t\nTbMeter\tMeter\tVisuElems, 4.1.0.0 (System)\t\nTbGauge\tGauge\tVisuElems, 4.1.0.0 (System)\t\n");
            var repository = (IVisualElementRepository)ComponentManager.Singleton.GetSystemInstanceOrCreate(new Guid("0C6B5A49-3D28-4E17-9F06-8A7B6C5D4E31"));
            IRepositorySource source = repository.Sources.AddRepositorySource("ToolBoxTest", dir, false);
            try
            {
                // Type names in this table are kept out of the offered items: TbGauge is
                // installed, but it must not appear, because it stands for an element the target
                // lacks.
                var notAvailable = new Hashtable { { "TbGauge", null } };
                // Only the fifth argument has content; the other tables are empty, and the
                // remaining arguments are passed as they stand.
                ToolboxItems items = VisualObjectManager.Singleton.GetAvailableToolBoxItems(null, false, new Hashtable(), new Hashtable(), notAvailable, new Hashtable(), null, 100, false);
                // Filtering to the three test names keeps items from other installed sources out
                // of the comparison. The expected order is the file's order, with Gauge dropped.
                Assert.Equal(new[] { "Signal lamp", "Meter" }, items.Items.Select(i => i.Name).Where(n => n == "Signal lamp" || n == "Meter" || n == "Gauge"));
                // The item keeps the element's identification, whose TypeName is the first field
                // of its line.
                Assert.Equal("TbLamp", ((VisualElemToolBoxItem)items.Items.First(i => i.Name == "Signal lamp")).ElementIdentification.TypeName);

                // A dropped item makes its element through the host's element component, with the id given, twice.
                var lamp = (VisualElemToolBoxItem)items.Items.First(i => i.Name == "Signal lamp");
                var meter = (VisualElemToolBoxItem)items.Items.First(i => i.Name == "Meter");
                // The ids 7 and 8 go in here and come back as the elements' Id; the instance name
                // is taken from the tool-box name.
                var first = (_3S.ElreVia.VisualElem.IVisualElem6)VisualObjectManager.Singleton.CreateElementFromToolbox(lamp, null, 7, null, false, null, null);
                var second = (_3S.ElreVia.VisualElem.IVisualElem6)VisualObjectManager.Singleton.CreateElementFromToolbox(meter, null, 8, null, false, null, null);
                Assert.Equal(new object[] { "TbLamp", "Signal lamp", 7 }, new object[] { first.TypeName, first.InstanceName, first.Id });
                Assert.Equal(new object[] { "TbMeter", "Meter", 8 }, new object[] { second.TypeName, second.InstanceName, second.Id });
                // Two elements made from different items must not share an identification.
                Assert.NotEqual(first.Identification, second.Identification);
            }
            finally
            {
                repository.Sources.RemoveRepositorySource(source, true);
            }
        }

        [Fact]
        public void ATrendDrawnFromTheToolBoxAddsTheApplicationsTrendRecordingManagerOnce()
        {
            string dir = Path.Combine(Path.GetTempPath(), "visutrend-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "TrendTest.profile"), "Version\t3.5.16.0\n");
            // A single Trend line, so the tool box below holds exactly one item named Trend.
            File.WriteAllText(Path.Combine(dir, "TrendTest.elements"), "VisuFbElemTrend\tTrend\tVisuElemsDiagram, 4.1.0.0 (System)\t\n");
            var repository = (IVisualElementRepository)ComponentManager.Singleton.GetSystemInstanceOrCreate(new Guid("0C6B5A49-3D28-4E17-9F06-8A7B6C5D4E31"));
            IRepositorySource source = repository.Sources.AddRepositorySource("TrendTest", dir, false);
            try
            {
                // The declaration is compiled before the editor opens, so elements made from the
                // Trend item carry this signature.
                GenericVisualElemTests.Compile("VisuFbElemTrend", TrendDeclaration);
                // Adds the visualization below PLC/App that the editor opens next.
                HostRunner.Program.Run("add-object", "0F0E35E5-58B9-4D14-BD89-8EFA76F5FEB4", "PLC/App", "Visu");
                var view = (CompoundVisualEditor)HostRunner.HostVerbs.OpenEditor("PLC/App/Visu", out _3S.ElreVia.Core.Views.IEditorViewFactory _);
                // The tool-box view is opened by its view id; its selected item is what a mouse
                // drag in the editor draws.
                var toolBox = (IToolBoxView)HostRunner.HostVerbs.OpenView(new Guid("1C243B97-28C7-494b-BF6C-4B158342FA86"), out System.Windows.Forms.Form _);
                IToolBoxItem trend = ((VisualEditor)view.VisualEditor).ToolBoxItems.First(i => i.Name == "Trend");
                // Two trends drawn, each from a chosen tool-box item: the second finds the manager there.
                foreach (string[] corners in new[] { new[] { "200", "150", "320", "250" }, new[] { "40", "40", "140", "100" } })
                {
                    // The item is selected again before each drag: the first rectangle spans (200,
                    // 150) to (320, 250), the second (40, 40) to (140, 100).
                    toolBox.SelectedItem = trend;
                    // Down at one corner, a move to the other and up there draw the element's
                    // rectangle in editor coordinates.
                    HostRunner.Program.Run("mouse", "VisualEditor", corners[0], corners[1], "down");
                    HostRunner.Program.Run("mouse", "VisualEditor", corners[2], corners[3]);
                    HostRunner.Program.Run("mouse", "VisualEditor", corners[2], corners[3], "up");
                }
                // Each of the two drags made one element.
                Assert.Equal(2, ((VisualEditor)view.VisualEditor).CurrentVisualObject.VisualElemList.Count);
                var objects = _3S.ElreVia.Core.SystemInstances.ObjectMgr;
                int nProject = HostRunner.Program.Find("PLC/App").ProjectHandle;
                // Objects are counted by their type name across the whole project: there is one
                // manager, not two, after two trends.
                Assert.Single(objects.GetAllObjects(nProject).Where(g => objects.GetMetaObjectStub(nProject, g).ObjectType.Name == "TrendRecordingManagerObject"));
            }
            finally
            {
                _3S.ElreVia.Core.SystemInstances.Engine.Frame = null;
                repository.Sources.RemoveRepositorySource(source, true);
            }
        }

        [Fact]
        public void EachTrendDroppedGetsARecordingNamedAfterItsTracePacketAndOpensItsConfiguration()
        {
            string dir = Path.Combine(Path.GetTempPath(), "visutrendrec-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "TrendRecTest.profile"), "Version\t3.5.16.0\n");
            File.WriteAllText(Path.Combine(dir, "TrendRecTest.elements"), "VisuFbElemTrend\tTrend\tVisuElemsDiagram, 4.1.0.0 (System)\t\n");
            var repository = (IVisualElementRepository)ComponentManager.Singleton.GetSystemInstanceOrCreate(new Guid("0C6B5A49-3D28-4E17-9F06-8A7B6C5D4E31"));
            IRepositorySource source = repository.Sources.AddRepositorySource("TrendRecTest", dir, false);
            try
            {
                GenericVisualElemTests.Compile("VisuFbElemTrend", TrendDeclaration);
                HostRunner.Program.Run("add-object", "0F0E35E5-58B9-4D14-BD89-8EFA76F5FEB4", "PLC/App", "Visu");
                // The opened editor becomes the frame's active view, which the call chain below
                // walks to.
                HostRunner.HostVerbs.OpenEditor("PLC/App/Visu", out _3S.ElreVia.Core.Views.IEditorViewFactory _);
                // In the runner's call commands, '-' stands for the previous call's result and
                // '$name=' keeps a result under a name. These lines go from the engine through the
                // frame and the active view to its visual editor, kept as $ve.
                HostRunner.Program.Run("call", "_3S.ElreVia.Core.SystemInstances", "get_Engine");
                HostRunner.Program.Run("call", "-", "get_Frame");
                HostRunner.Program.Run("call", "-", "get_ActiveView");
                HostRunner.Program.Run("call", "$ve=-", "get_VisualEditor");
                HostRunner.Program.Run("call", "$ve", "get_ToolBoxItems");
                // First on the tool-box items picks the only item, the Trend from this source,
                // kept as $it.
                HostRunner.Program.Run("call", "$it=System.Linq.Enumerable", "First", "-");
                // The creator wraps the tool-box item in the form AddVisualElement takes.
                HostRunner.Program.Run("call", "$cr=PELTELOR.ElreVia.VisualEditor.VisualElementCreatorByToolboxItem", "new", "$it");
                // Two trends dropped, as the editor's drop adds them; each, selected, opens the host's trace configuration.
                foreach (string button in new[] { "_btnOK", "_btnCancel" })
                {
                    // The add must report success; the null and the two true arguments are passed
                    // as they stand.
                    Assert.True(HostRunner.Program.Run("call", "$ve", "AddVisualElement", "$cr", "null", "true", "true"));
                    HostRunner.Program.Run("call", "$ve", "get_CurrentVisualElemList");
                    // The last element of the current list is the trend just added, kept as $e.
                    HostRunner.Program.Run("call", "$e=System.Linq.Enumerable", "Last", "-");
                    HostRunner.Program.Run("call", "$ve", "SelectVisualElem", "$e");
                    // Registers the dialog expected next with an image path and a button name: OK
                    // in the first round, Cancel in the second.
                    HostRunner.Program.Run("dialog", Path.Combine(dir, button + ".png"), button);
                    // The dialog only opens once the scheduled opening runs; the image file
                    // checked next shows that it appeared.
                    HostRunner.Program.Run("call", "$ve", "ScheduleOpenElementSpecificConfigurationDialog", "$e");
                    Assert.True(File.Exists(Path.Combine(dir, button + ".png")));
                    // Clearing the selection leaves the next round to select only its own new
                    // trend.
                    HostRunner.Program.Run("call", "$ve", "SelectAll", "false");
                }
                var objects = _3S.ElreVia.Core.SystemInstances.ObjectMgr;
                int nProject = HostRunner.Program.Find("PLC/App").ProjectHandle;
                // Recordings are found by their object's interface, whatever their names.
                var recordings = objects.GetAllObjects(nProject).Select(g => objects.GetObjectToRead(nProject, g))
                    .Where(mo => mo.Object is _3S.ElreVia.TrendRecordingObjects.ITrendRecordingObject2).ToList();
                // Both recordings exist, although the second dialog was cancelled; the second name
                // has _1 appended.
                Assert.Equal(new[] { "TrendRecording", "TrendRecording_1" }, recordings.Select(mo => mo.Name));
                // Each recording's packet has the same name as the recording.
                Assert.Equal(new[] { "TrendRecording", "TrendRecording_1" }, recordings.Select(mo => ((_3S.ElreVia.TrendRecordingObjects.ITrendRecordingObject2)mo.Object).Packet.PacketName));
            }
            finally
            {
                _3S.ElreVia.Core.SystemInstances.Engine.Frame = null;
                repository.Sources.RemoveRepositorySource(source, true);
            }
        }
    }
}
