/*
 * Drives the visual editor the way the host does. Elements are put into a visualization directly
 * and the editor is opened through the host. Edits then go through standard command guids, the
 * runner's mouse and key verbs, the property view and a scripted dialog. OpenTwoBoxes registers a
 * temporary repository source for the rectangle element, compiles it, creates Visu with Box1 and
 * Box2 and opens the editor. Each test undoes that in its finally block with RemoveSource and by
 * clearing the frame, so the Host collection's next test starts without them.
 */
using System;
using System.IO;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualElemRepository;
using Xunit;
using Run = HostRunner.Program;

namespace ElreVia.Tests
{
    /// <summary>069's visual editor's copy, paste and delete, through its standard commands as the host calls them, its background dialog,
    /// the in-place text, the property view and the undo of a move.</summary>
    [Collection("Host")]
    public class VisualEditorEditingTests
    {
        /// <summary>
        /// Guids of the standard commands the view dispatches on; undo is used inline further down
        /// by its own guid.
        /// </summary>
        private static readonly Guid EditCopy = new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");
        private static readonly Guid EditPaste = new Guid("{73A7678B-2707-44f6-963B-8A4B3C05A331}");
        private static readonly Guid EditDelete = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");

        /// <summary>
        /// Reads the visualization afresh and copies its element list into an array, so the result
        /// is a snapshot taken after the editor's last change.
        /// </summary>
        private static IVisualElem[] Elements(IMetaObjectStub stub)
        {
            IVisualElemList list = ((IVisualObject)SystemInstances.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid).Object).VisualElemList;
            return Enumerable.Range(0, list.Count).Select(i => list[i]).ToArray();
        }

        [Fact]
        public void APastedElementGetsANewIdAndNameDeleteRemovesTheSelectedAndTheBackgroundDialogSetsTheBackground()
        {
            string dir = Path.Combine(Path.GetTempPath(), "visueditoredit-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // A repository source is a folder with a profile and an element list; the element line
            // names VisuElemEdRect, its display name and its library, separated by tabs.
            File.WriteAllText(Path.Combine(dir, "EditingTest.profile"), "Version\t3.5.16.0\n");
            File.WriteAllText(Path.Combine(dir, "EditingTest.elements"), "VisuElemEdRect\tRectangle\tVisuElems, 4.1.0.0 (System)\t\n");
            var repository = (IVisualElementRepository)ComponentManager.Singleton.GetSystemInstanceOrCreate(new Guid("0C6B5A49-3D28-4E17-9F06-8A7B6C5D4E31"));
            // Registered before the element is compiled and the editor opened; removed in finally.
            IRepositorySource source = repository.Sources.AddRepositorySource("EditingTest", dir, false);
            try
            {
                ISignature sign = GenericVisualElemTests.Compile("VisuElemEdRect", "m_iX : INT;");
                Run.Run("add-object", "0F0E35E5-58B9-4D14-BD89-8EFA76F5FEB4", "PLC/App", "Visu");
                IMetaObjectStub stub = Run.Find("PLC/App/Visu");
                var visu = (PELTELOR.ElreVia.VisualObject.VisualObject)SystemInstances.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid).Object;
                var list = new VisualObjectTests.ElementList();
                var e1 = new PELTELOR.ElreVia.VisualElem.GenericVisualElem();
                e1.Init(new GenericVisualElemTests.InitData { Signature = sign, Identifier = "Box1", OwningObjectGuid = stub.ObjectGuid });
                var e2 = new PELTELOR.ElreVia.VisualElem.GenericVisualElem();
                e2.Init(new GenericVisualElemTests.InitData { Signature = sign, Identifier = "Box2", OwningObjectGuid = stub.ObjectGuid });
                ((IVisualElem6)e1).Id = 1;
                ((IVisualElem6)e2).Id = 2;
                // Rectangles are x, y, width, height: Box1 spans 20..100 by 20..60, and Box2 spans
                // 150..210 by 90..120.
                e1.SetRect(20, 20, 80, 40);
                e2.SetRect(150, 90, 60, 30);
                list.Add(e1);
                list.Add(e2);
                // The list is set on the object read from the object manager before the editor
                // opens, so the editor shows both boxes.
                visu.VisualElemList = list;

                var view = (CompoundVisualEditor)HostRunner.HostVerbs.OpenEditor("PLC/App/Visu", out IEditorViewFactory _);
                var editor = (VisualEditor)view.VisualEditor;
                // Copy works on the selection, so Box2 is selected first.
                editor.SelectVisualElem(e2);
                view.ExecuteStandardCommand(EditCopy);
                // Paste becomes available once something has been copied.
                Assert.True(view.CanExecuteStandardCommand(EditPaste));
                view.ExecuteStandardCommand(EditPaste);
                // The pasted element is the one left selected after the paste.
                IVisualElem pasted = Elements(stub).Single(e => e.Selected);
                Assert.NotSame(e2, pasted);
                // Ids are counted on while pasting: the copy's id is read when its ids are renewed (3), and again when it is added.
                Assert.Equal(4, ((IVisualElem6)pasted).Id);
                // The copy gets its own instance name and identification rather than Box2's.
                Assert.NotEqual("Box2", pasted.InstanceName);
                Assert.NotEqual(e2.Identification, pasted.Identification);

                editor.SelectVisualElem(e1);
                // Delete removes only the selected Box1 and keeps the pasted copy.
                view.ExecuteStandardCommand(EditDelete);
                IVisualElem[] left = Elements(stub);
                Assert.DoesNotContain(e1, left);
                Assert.Contains(pasted, left);

                // The background dialog: colour and an image chosen, OK takes them into the visualization.
                Run.Run("dialog", Path.Combine(dir, "background.png"), "_cbUseColor=true", "_cbUseImage=true", "_cbImage=Images.Logo", "_btnOK");
                editor.OpenBackgroundEditor(null);
                // Read back through the object manager, so the check sees what OK stored in the
                // visualization.
                IBackgroundSettings background = ((IVisualElemList3)((IVisualObject)SystemInstances.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid).Object).VisualElemList).Background;
                Assert.True(background.UseBackgroundColor);
                Assert.True(background.UseBackgroundBitmap);
                Assert.Equal("Images.Logo", background.BackgroundBitmapId);
            }
            finally
            {
                // Both steps run even when an assertion fails, so the next test in the Host
                // collection starts without this frame or source.
                SystemInstances.Engine.Frame = null;
                repository.Sources.RemoveRepositorySource(source, true);
            }
        }

        /// <summary>A visualization of two installed rectangles, Box1 (20, 20, 80, 40) with the text Start and Box2 (150, 90,
        /// 60, 30), with these ids, opened in the editor as the host opens it; the repository source is removed by the caller.</summary>
        internal static CompoundVisualEditor OpenTwoBoxes(string stName, int nId2, out IRepositorySource source, out IVisualElem e1, out IVisualElem e2)
        {
            // A fresh folder per call, and stName also names the files and the source, so several
            // tests can each register their own.
            string dir = Path.Combine(Path.GetTempPath(), "visueditor-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, stName + ".profile"), "Version\t3.5.16.0\n");
            File.WriteAllText(Path.Combine(dir, stName + ".elements"), "VisuElemEdRect\tRectangle\tVisuElems, 4.1.0.0 (System)\t\n");
            var repository = (IVisualElementRepository)ComponentManager.Singleton.GetSystemInstanceOrCreate(new Guid("0C6B5A49-3D28-4E17-9F06-8A7B6C5D4E31"));
            source = repository.Sources.AddRepositorySource(stName, dir, false);
            ISignature sign = GenericVisualElemTests.Compile("VisuElemEdRect", "m_iX : INT;");
            Run.Run("add-object", "0F0E35E5-58B9-4D14-BD89-8EFA76F5FEB4", "PLC/App", "Visu");
            IMetaObjectStub stub = Run.Find("PLC/App/Visu");
            var list = new VisualObjectTests.ElementList();
            var box1 = new PELTELOR.ElreVia.VisualElem.GenericVisualElem();
            box1.Init(new GenericVisualElemTests.InitData { Signature = sign, Identifier = "Box1", OwningObjectGuid = stub.ObjectGuid });
            var box2 = new PELTELOR.ElreVia.VisualElem.GenericVisualElem();
            box2.Init(new GenericVisualElemTests.InitData { Signature = sign, Identifier = "Box2", OwningObjectGuid = stub.ObjectGuid });
            ((IVisualElem6)box1).Id = 1;
            ((IVisualElem6)box2).Id = nId2;
            box1.SetRect(20, 20, 80, 40);
            box2.SetRect(150, 90, 60, 30);
            // Gives Box1 the static text Start through m_StaticTexts.pstText; Box2 gets none,
            // which the in-place test relies on.
            box1.GetVisualElemMember("m_StaticTexts.pstText", true, "Start");
            list.Add(box1);
            list.Add(box2);
            ((PELTELOR.ElreVia.VisualObject.VisualObject)SystemInstances.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid).Object).VisualElemList = list;
            e1 = box1;
            e2 = box2;
            // The editor is opened last, after the list is in place.
            return (CompoundVisualEditor)HostRunner.HostVerbs.OpenEditor("PLC/App/Visu", out IEditorViewFactory _);
        }

        /// <summary>
        /// Takes out a source that OpenTwoBoxes added; callers run it in their finally blocks.
        /// </summary>
        internal static void RemoveSource(IRepositorySource source) =>
            ((IVisualElementRepository)ComponentManager.Singleton.GetSystemInstanceOrCreate(new Guid("0C6B5A49-3D28-4E17-9F06-8A7B6C5D4E31"))).Sources.RemoveRepositorySource(source, true);

        [Fact]
        public void TheStatusFieldShowsWhereTheMouseIsAndAClickEditsAnElementsTextInPlace()
        {
            var view = OpenTwoBoxes("InPlaceTest", 2, out IRepositorySource source, out IVisualElem e1, out IVisualElem e2);
            try
            {
                var editor = (VisualEditor)view.VisualEditor;
                // A status field created here reports the last mouse position the editor saw, in
                // the editor's own coordinates.
                var status = (ITextStatusField)ComponentManager.Singleton.CreateInstance(new Guid("2543EC53-3CA4-4036-8299-8294AAAA799C"));
                // 100, 80 lies in neither box, so this move only updates the status text.
                Run.Run("mouse", "VisualEditor", "100", "80");
                Assert.Equal("X : 100, Y : 80", status.Text);

                // A click on Box1 opens the text box with its text; typed, a click beside every element takes it; undo.
                Run.Run("mouse", "VisualEditor", "50", "35", "click");
                // The text box is looked up at a point inside Box1 (20..100 by 20..60), where the
                // editor shows it over the clicked element.
                var textBox = (System.Windows.Forms.TextBox)editor.GetChildAtPoint(new System.Drawing.Point(50, 40));
                Assert.True(textBox.Visible);
                Assert.Equal("Start", textBox.Text);
                textBox.Text = "Go";
                // 300, 200 lies outside both boxes, so this click ends the edit and keeps the
                // typed text.
                Run.Run("mouse", "VisualEditor", "300", "200", "click");
                Assert.False(textBox.Visible);
                Assert.Equal("Go", e1.Text);
                // The undo command; each committed text edit is a single undo step.
                view.ExecuteStandardCommand(new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}"));
                Assert.Equal("Start", e1.Text);
                // Return (the key goes to the box, which has the focus) takes the text, undo brings the old one back.
                Run.Run("mouse", "VisualEditor", "50", "35", "click");
                textBox.Text = "Stop";
                Run.Run("key", "-", "Return");
                Assert.False(textBox.Visible);
                Assert.Equal("Stop", e1.Text);
                view.ExecuteStandardCommand(new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}"));
                Assert.Equal("Start", e1.Text);
                // Escape drops the text: the element unchanged, no undo step.
                Run.Run("mouse", "VisualEditor", "50", "35", "click");
                textBox.Text = "Halt";
                Run.Run("key", "-", "Escape");
                Assert.False(textBox.Visible);
                Assert.Equal("Start", e1.Text);
                // Nothing is left to undo: both earlier edits were undone, and Escape added no
                // step.
                Assert.False(view.CanExecuteStandardCommand(new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}")));
                // Box2 has no text: a click selects it, no text box opens.
                Run.Run("mouse", "VisualEditor", "170", "100", "click");
                Assert.False(textBox.Visible);
                Assert.True(e2.Selected);
            }
            finally
            {
                SystemInstances.Engine.Frame = null;
                RemoveSource(source);
            }
        }

        [Fact]
        public void TheSelectedElementsPropertiesShowInThePropertyViewWhoseChangeReachesTheElementWithItsUndo()
        {
            // The property view open before the editor: a click selects Box2, the view shows its properties, a change reaches it.
            Run.Run("open-view", "458169A4-3ABD-4340-AB70-8B75496D76AA");
            var view = OpenTwoBoxes("PropertyViewTest", 2, out IRepositorySource source, out IVisualElem e1, out IVisualElem e2);
            try
            {
                IFrame frame = SystemInstances.Engine.Frame;
                // Finds the m_iX row under the single root node; throws unless the view shows
                // exactly one root and one m_iX child.
                _3S.ElreVia.PropertyView.IPropertyViewNode X(_3S.ElreVia.Host.PropertyView v) => v.RootNodes.Single().Children.Single(n => n.Item.Name == "m_iX");
                Run.Run("mouse", "VisualEditor", "170", "100", "click");
                var propertyView = frame.GetViews().OfType<_3S.ElreVia.Host.PropertyView>().Single();
                // The value goes in as the string 42 and is read back both from the element and
                // from the view's own item.
                propertyView.ChangeValues(new[] { X(propertyView) }, new object[] { "42" });
                Assert.Equal("42", e2.GetVisualElemMember("m_iX").Value.ToString());
                Assert.Equal("42", X(propertyView).Item.DataObject.ToString());
                // Closed, the view opens again with the next selection, and takes the next change; undo takes it back.
                frame.CloseView(propertyView);
                // After the view is closed, clicking Box2 again is enough to bring it back.
                Run.Run("mouse", "VisualEditor", "170", "100", "click");
                propertyView = frame.GetViews().OfType<_3S.ElreVia.Host.PropertyView>().Single();
                propertyView.ChangeValues(new[] { X(propertyView) }, new object[] { "7" });
                Assert.Equal("7", e2.GetVisualElemMember("m_iX").Value.ToString());
                // Undo reverts only the last change, so 7 goes back to 42.
                view.ExecuteStandardCommand(new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}"));
                Assert.Equal("42", e2.GetVisualElemMember("m_iX").Value.ToString());
            }
            finally
            {
                SystemInstances.Engine.Frame = null;
                RemoveSource(source);
            }
        }

        /// <summary>The colour the editor shows on the screen at a point of its own (as the runner's snapshot sees it).</summary>
        private static int ScreenColour(VisualEditor editor, int x, int y)
        {
            // A fresh file name per call, deleted once the pixel has been read.
            string file = Path.Combine(Path.GetTempPath(), "visueditor-" + Guid.NewGuid().ToString("N") + ".png");
            Run.Run("snapshot", file);
            System.Drawing.Point at = editor.PointToScreen(new System.Drawing.Point(x, y));
            // The point is moved from screen coordinates to coordinates relative to the form's
            // location, since the pixel is read relative to that location.
            System.Drawing.Point form = editor.FindForm().Location;
            int nColour;
            using (var bitmap = new System.Drawing.Bitmap(file))
                nColour = bitmap.GetPixel(at.X - form.X, at.Y - form.Y).ToArgb();
            File.Delete(file);
            return nColour;
        }

        [Fact]
        public void AMoveUndoneDrawsTheElementAtItsOldPlace()
        {
            var view = OpenTwoBoxes("MoveUndoTest", 2, out IRepositorySource source, out IVisualElem e1, out IVisualElem e2);
            try
            {
                var editor = (VisualEditor)view.VisualEditor;
                // Box2 (150, 90, 60, 30) dragged by 40, 20 (its right edge to x 250), undone: drawn at its old place alone.
                Run.Run("mouse", "VisualEditor", "170", "100", "down");
                Run.Run("mouse", "VisualEditor", "190", "110");
                Run.Run("mouse", "VisualEditor", "210", "120");
                Run.Run("mouse", "VisualEditor", "210", "120", "up");
                view.ExecuteStandardCommand(new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}"));
                System.Drawing.Rectangle rect = System.Drawing.Rectangle.Empty;
                // After the undo, the rectangle is read back at x 150, y 90 with its old size.
                e2.GetRect(ref rect, true, false);
                Assert.Equal(new System.Drawing.Rectangle(150, 90, 60, 30), rect);
                // The point 250, 118 lies on the right edge the moved box had and outside the old
                // box, so after the undo its pixel must show the white background.
                Assert.Equal(System.Drawing.Color.White.ToArgb(), ScreenColour(editor, 250, 118));
            }
            finally
            {
                SystemInstances.Engine.Frame = null;
                RemoveSource(source);
            }
        }

        [Fact]
        public void APastedElementTakesCopiesOfItsHotkeysWhichUndoTakesAway()
        {
            var view = OpenTwoBoxes("HotkeysTest", 2, out IRepositorySource source, out IVisualElem e1, out IVisualElem e2);
            try
            {
                var editor = (VisualEditor)view.VisualEditor;
                // The visualization's own hotkey configuration, so the counts below see what paste
                // and undo do to it.
                IHotkeysConfiguration hotkeys = ((IVisualObject4)editor.CurrentVisualObject).Hotkeys;
                var close = new _3S.ElreVia.Host.HotkeyInput(new _3S.ElreVia.Host.ExecuteStandardAction(new PELTELOR.ElreVia.VisualElem.InputCloseDialogAction("Confirm", "OK")));
                // The same close-dialog hotkey is added twice, both times for element id 1, which
                // is Box1.
                hotkeys.AddHotkey(close, 1);
                hotkeys.AddHotkey(close, 1);
                editor.SelectVisualElem(e1);
                view.ExecuteStandardCommand(EditCopy);
                view.ExecuteStandardCommand(EditPaste);
                // The pasted element is the selected one, and its id is new.
                int nPastedId = ((IVisualElem6)editor.CurrentVisualObject.VisualElemList.SelectedElements.Single()).Id;
                // The paste copies both of Box1's hotkeys to the pasted element's id.
                Assert.Equal(2, hotkeys.ConfiguredHotkeys.Count(h => h.ElementId == nPastedId));
                // Box2 has no hotkeys: its copy adds none.
                editor.SelectVisualElem(e2);
                view.ExecuteStandardCommand(EditCopy);
                view.ExecuteStandardCommand(EditPaste);
                // The two originals plus two copies; Box2's paste adds none.
                Assert.Equal(4, hotkeys.ConfiguredHotkeys.Count);
                view.ExecuteStandardCommand(new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}"));
                view.ExecuteStandardCommand(new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}"));
                // Two undos remove both pastes and the hotkeys that came with them, leaving the
                // original two for id 1.
                Assert.Equal(new[] { 1, 1 }, hotkeys.ConfiguredHotkeys.Select(h => h.ElementId));
            }
            finally
            {
                SystemInstances.Engine.Frame = null;
                RemoveSource(source);
            }
        }
    }
}
