using System;
using System.Drawing;
using System.Linq;
using System.Xml;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualEditor;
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
                Assert.True(renderer.Paint2(g, false));
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(20, 15).ToArgb());
            }
            Assert.Empty(renderer.GetPaintBuffer(out int nCommands));
            Assert.Equal(0, nCommands);
            IMetaObjectStub app = Run.Find("PLC/App");
            Assert.Throws<ArgumentException>(() => renderer.Initialize(SystemInstances.ObjectMgr.GetObjectToRead(app.ProjectHandle, app.ObjectGuid)));
            Assert.Throws<ArgumentNullException>(() => renderer.Initialize(null));
        }

        [Fact]
        public void TheOpenEditorShowsTheStatusFieldAndKeepsThePropertyViewsNodesThroughItsFunctions()
        {
            NewVisu();
            var field = (CoordinateStatusBar)ComponentManager.Singleton.CreateInstance(new Guid("2543EC53-3CA4-4036-8299-8294AAAA799C"));
            try
            {
                Run.Run("open-editor", "PLC/App/Visu");
                Assert.True(field.Visible);
                Assert.Equal("", field.Text);
                var editor = (VisualEditor)((CompoundVisualEditor)SystemInstances.Engine.Frame.ActiveView).VisualEditor;
                Assert.True(editor.IsFunctionAvailable("SetTopmostNode"));
                Assert.False(editor.IsFunctionAvailable("Paint"));

                var set = new XmlDocument();
                set.LoadXml("<Input><PersistenceGuid>{4a1b2c3d-0000-4000-8000-0000000000c1}</PersistenceGuid><ExpandedNodes><StringList><String>Position</String><String>Colors</String></StringList></ExpandedNodes><TopmostNode>Text_x0020_Id</TopmostNode></Input>");
                editor.CallFunction("SetExpandedNodes", set);
                editor.CallFunction("SetTopmostNode", set);
                var get = new XmlDocument();
                get.LoadXml("<Input><Value>{4a1b2c3d-0000-4000-8000-0000000000c1}</Value></Input>");
                Assert.Equal(new[] { "Position", "Colors" }, editor.CallFunction("GetExpandedNodes", get).GetElementsByTagName("String").Cast<XmlElement>().Select(e => e.InnerText));
                Assert.Equal("Text Id", editor.GetTopmostNode(new Guid("4a1b2c3d-0000-4000-8000-0000000000c1")));
                Assert.Equal("Text_x0020_Id", editor.CallFunction("GetTopmostNode", get).DocumentElement.InnerText);
                Assert.Equal("true", editor.CallFunction("DoNotSaveProvider", get).DocumentElement.InnerText);
                Assert.Throws<ArgumentNullException>(() => editor.CallFunction("GetExpandedNodes", null));
            }
            finally
            {
                SystemInstances.Engine.Frame = null;
            }
            Assert.False(field.Visible);
        }
    }
}
