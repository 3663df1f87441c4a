/*
 * Exercises the offline renderer, the coordinate status field and the visual editor's name-based
 * function API, all created as host components through ComponentManager by class guid. NewVisu
 * builds a project with controller PLC, application App and visualization Visu, and returns the
 * visualization read back from the object manager, which is what the renderer is initialised with.
 * The last test adds a temporary element repository source on disk and compiles two element
 * signatures but lists only one in the repository. It then checks that painting shows a background
 * image from an image pool and draws the unlisted element as an outline with a single message. The
 * engine frame and the repository source are restored in finally blocks.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualElemRepository;
using Xunit;
using Run = HostRunner.Program;

namespace ElreVia.Tests
{
    /// <summary>069's offline renderer, its status field and the editor's generic function API, as the host creates and calls them.</summary>
    [Collection("Host")]
    public class VisualEditorRenderingTests
    {
        private static IMetaObject NewVisu()
        {
            Run.Run("new-project", "P");
            Run.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "PLC", "4096", "1000 0010");
            Run.Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App");
            Run.Run("add-object", "0F0E35E5-58B9-4D14-BD89-8EFA76F5FEB4", "PLC/App", "Visu");
            IMetaObjectStub stub = Run.Find("PLC/App/Visu");
            // The renderer takes the IMetaObject itself, so the object is read back through the
            // object manager rather than used as a stub.
            return SystemInstances.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid);
        }

        [Fact]
        public void TheOfflineRendererPaintsAVisualizationAndRefusesAnObjectThatIsNone()
        {
            IMetaObject visu = NewVisu();
            var renderer = (OfflineRenderer)ComponentManager.Singleton.CreateInstance(new Guid("B383568C-993A-4E2E-9E63-DE47EB704BE9"));
            renderer.Initialize(visu);
            using (var bitmap = new Bitmap(40, 30))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                // Paint2 must succeed, and an empty visualization must leave the bitmap white, as
                // checked at its centre (20, 15).
                Assert.True(renderer.Paint2(g, false));
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(20, 15).ToArgb());
            }
            // With no elements there is nothing in the paint buffer, so both the buffer and the
            // command count are empty.
            Assert.Empty(renderer.GetPaintBuffer(out int nCommands));
            Assert.Equal(0, nCommands);
            IMetaObjectStub app = Run.Find("PLC/App");
            // The application object is not a visualization, so Initialize rejects it with
            // ArgumentException, and it rejects null with ArgumentNullException.
            Assert.Throws<ArgumentException>(() => renderer.Initialize(SystemInstances.ObjectMgr.GetObjectToRead(app.ProjectHandle, app.ObjectGuid)));
            Assert.Throws<ArgumentNullException>(() => renderer.Initialize(null));
        }

        [Fact]
        public void TheOpenEditorShowsTheStatusFieldAndKeepsThePropertyViewsNodesThroughItsFunctions()
        {
            NewVisu();
            // The field is created before the editor opens, so its Visible flag can be watched as
            // the editor opens and, after the frame is cleared, closes.
            var field = (CoordinateStatusBar)ComponentManager.Singleton.CreateInstance(new Guid("2543EC53-3CA4-4036-8299-8294AAAA799C"));
            try
            {
                Run.Run("open-editor", "PLC/App/Visu");
                Assert.True(field.Visible);
                var editor = (VisualEditor)((CompoundVisualEditor)SystemInstances.Engine.Frame.ActiveView).VisualEditor;
                // The function API accepts only the names it knows, and "Paint" is not one of
                // them.
                Assert.True(editor.IsFunctionAvailable("SetTopmostNode"));
                Assert.False(editor.IsFunctionAvailable("Paint"));

                var set = new XmlDocument();
                // The set functions find the property view by PersistenceGuid, and the get
                // functions below send the same guid as Value. The topmost node is given XML-name
                // encoded, where _x0020_ is the XmlConvert escape for a space.
                set.LoadXml("<Input><PersistenceGuid>{4a1b2c3d-0000-4000-8000-0000000000c1}</PersistenceGuid><ExpandedNodes><StringList><String>Position</String><String>Colors</String></StringList></ExpandedNodes><TopmostNode>Text_x0020_Id</TopmostNode></Input>");
                // Both set calls read the same document, and each call takes its own element from
                // it.
                editor.CallFunction("SetExpandedNodes", set);
                editor.CallFunction("SetTopmostNode", set);
                var get = new XmlDocument();
                get.LoadXml("<Input><Value>{4a1b2c3d-0000-4000-8000-0000000000c1}</Value></Input>");
                // The expanded nodes must come back in the order they were set.
                Assert.Equal(new[] { "Position", "Colors" }, editor.CallFunction("GetExpandedNodes", get).GetElementsByTagName("String").Cast<XmlElement>().Select(e => e.InnerText));
                // GetTopmostNode returns the decoded name "Text Id", while the CallFunction form
                // returns the encoded text.
                Assert.Equal("Text Id", editor.GetTopmostNode(new Guid("4a1b2c3d-0000-4000-8000-0000000000c1")));
                Assert.Equal("Text_x0020_Id", editor.CallFunction("GetTopmostNode", get).DocumentElement.InnerText);
                Assert.Equal("true", editor.CallFunction("DoNotSaveProvider", get).DocumentElement.InnerText);
                // A null input document is rejected before any lookup.
                Assert.Throws<ArgumentNullException>(() => editor.CallFunction("GetExpandedNodes", null));
            }
            finally
            {
                SystemInstances.Engine.Frame = null;
            }
            // Clearing the frame closes the editor, and with it the status field must hide.
            Assert.False(field.Visible);
        }

        [Fact]
        public void TheOfflineRendererDrawsTheBackgroundImageAndAnElementNotInstalledAsItsPlaceholder()
        {
            // A unique directory per run keeps these repository files apart from earlier runs.
            string dir = Path.Combine(Path.GetTempPath(), "visupaint-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "PaintTest.profile"), "Version\t3.5.16.0\n");
            // Only VisuElemPaintRect is listed, so VisuElemPaintLine is compiled but never
            // installed and must be drawn as a placeholder.
            File.WriteAllText(Path.Combine(dir, "PaintTest.elements"), "VisuElemPaintRect\tRectangle\tVisuElems, 4.1.0.0 (System)\t\n");
            using (var logo = new Bitmap(10, 10))
            {
                using (Graphics g = Graphics.FromImage(logo))
                    g.Clear(Color.Blue);
                logo.Save(Path.Combine(dir, "logo.png"));
            }
            // The repository is the shared system instance, so the source added here is removed in
            // finally whatever the outcome.
            var repository = (IVisualElementRepository)ComponentManager.Singleton.GetSystemInstanceOrCreate(new Guid("0C6B5A49-3D28-4E17-9F06-8A7B6C5D4E31"));
            IRepositorySource source = repository.Sources.AddRepositorySource("PaintTest", dir, false);
            try
            {
                ISignature rect = GenericVisualElemTests.Compile("VisuElemPaintRect", "m_iX : INT;");
                File.WriteAllText(Path.Combine(dir, "line.st"), "PROGRAM VisuElemPaintLine\nVAR m_iX : INT; END_VAR\nEND_PROGRAM\n");
                Run.Run("compile", "D606AFCB-1826-4FE0-B6D4-B9E285176C8D", Path.Combine(dir, "line.st"), "PLC/App");
                ISignature line = SystemInstances.LanguageModelMgr.GetCompileContext(Run.Find("PLC/App").ObjectGuid).GetSignature("VisuElemPaintLine");
                Run.Run("add-object", "0F0E35E5-58B9-4D14-BD89-8EFA76F5FEB4", "PLC/App", "Visu");
                // An image pool under App registers logo.png as "Logo", the id the background
                // refers to further down.
                Run.Run("create", "3A9C0E51-7B24-4F86-9D13-58E2C6B7A041", "PLC/App", "Images");
                IMetaObjectStub pool = Run.Find("PLC/App/Images");
                ((_3S.ElreVia.Host.ImagePoolObject)SystemInstances.ObjectMgr.GetObjectToRead(pool.ProjectHandle, pool.ObjectGuid).Object).AddImage("Logo", Path.Combine(dir, "logo.png"));
                IMetaObjectStub stub = Run.Find("PLC/App/Visu");
                IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid);
                var visu = (PELTELOR.ElreVia.VisualObject.VisualObject)meta.Object;
                var list = new VisualObjectTests.ElementList();
                foreach (var (sign, name, id) in new[] { (rect, "Box1", 1), (line, "Line1", 2) })
                {
                    var elem = new PELTELOR.ElreVia.VisualElem.GenericVisualElem();
                    elem.Init(new GenericVisualElemTests.InitData { Signature = sign, Identifier = name, OwningObjectGuid = stub.ObjectGuid });
                    ((_3S.ElreVia.VisualElem.IVisualElem6)elem).Id = id;
                    // With x = id * 60 - 20, Box1 spans x 40 to 80 and Line1 spans x 100 to 140,
                    // both from y 20 to 50. Point (100, 35) is on Line1's left edge and (120, 35)
                    // is inside it, and neither point touches Box1.
                    elem.SetRect(id * 60 - 20, 20, 40, 30);
                    list.Add(elem);
                }
                // Background is read from VisualElemList, so the list must be assigned before the
                // background is set up on it.
                visu.VisualElemList = list;
                _3S.ElreVia.VisualObject.IBackgroundSettings background = ((_3S.ElreVia.VisualElem.IVisualElemList3)visu.VisualElemList).Background;
                background.UseBackgroundBitmap = true;
                background.BackgroundBitmapId = "Logo";

                var renderer = (OfflineRenderer)ComponentManager.Singleton.CreateInstance(new Guid("B383568C-993A-4E2E-9E63-DE47EB704BE9"));
                renderer.Initialize(meta);
                using (var bitmap = new Bitmap(160, 80))
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    Assert.True(renderer.Paint2(g, false));
                    // The pool's image at the origin, the element not installed as its outline, reported once.
                    Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(5, 5).ToArgb());
                    Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(100, 35).ToArgb());
                    // The inside of the placeholder stays white, so only its outline is drawn.
                    Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(120, 35).ToArgb());
                }
                Assert.Equal("Logo", renderer.BackgroundBitmapId);
                // GetMessages(null) returns all stored messages, and exactly one of them may name
                // the uninstalled element.
                Assert.Single(SystemInstances.MessageStorage.GetMessages(null), m => m.Text.Contains("\"VisuElemPaintLine\" is not installed"));
            }
            finally
            {
                repository.Sources.RemoveRepositorySource(source, true);
            }
        }
    }
}
