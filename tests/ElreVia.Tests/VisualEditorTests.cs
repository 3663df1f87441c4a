/*
 * Drives the visual editor end to end on a visualization that holds two compiled generic elements.
 * The first test installs a temporary repository source, adds the visualization through the host
 * runner and fills its element list. It then opens the editor as the host does, selects, aligns
 * and undoes, and saves, reading the stored object back to check the result. The second test uses
 * VisualEditorEditingTests.OpenTwoBoxes with a shared id and checks the window handle, the
 * renumbering on save and the logged message. Both tests clear the engine frame and remove their
 * source in finally blocks, because the Host collection's tests share that state.
 */
using System;
using System.Drawing;
using System.IO;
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
    /// <summary>069's visual editor on a visualization of two elements, opened as the host opens an editor.</summary>
    [Collection("Host")]
    public class VisualEditorTests
    {
        /// <summary>
        /// The assertions bear these ids out: executing EditUndo reverts an alignment, and
        /// EditSelectAll selects both elements.
        /// </summary>
        private static readonly Guid EditUndo = new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");
        private static readonly Guid EditSelectAll = new Guid("{1C36CA5E-E26D-4edc-9AB7-C7D87690C328}");

        private static Rectangle Rect(IVisualElem elem)
        {
            // A ref argument must be definitely assigned, so the rectangle starts as Empty before
            // GetRect fills it.
            Rectangle rect = Rectangle.Empty;
            elem.GetRect(ref rect, false, true);
            return rect;
        }

        [Fact]
        public void TheEditorAlignsTheSelectedElementsUndoesAndSavesThem()
        {
            // A new GUID in the folder name keeps the profile and element list of each run apart
            // from earlier runs.
            string dir = Path.Combine(Path.GetTempPath(), "visueditor-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "EditorTest.profile"), "Version\t3.5.16.0\n");
            // One tab-separated line: the element type name, its display name, its library and an
            // empty last field.
            File.WriteAllText(Path.Combine(dir, "EditorTest.elements"), "VisuElemEdRect\tRectangle\tVisuElems, 4.1.0.0 (System)\t\n");
            var repository = (IVisualElementRepository)ComponentManager.Singleton.GetSystemInstanceOrCreate(new Guid("0C6B5A49-3D28-4E17-9F06-8A7B6C5D4E31"));
            // The source is registered under the same name the two files carry; the finally block
            // removes it again.
            IRepositorySource source = repository.Sources.AddRepositorySource("EditorTest", dir, false);
            try
            {
                // One INT member is enough for these elements; both boxes share this compiled
                // signature.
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
                // Box1 spans x 20 to 100 and Box2 starts at x 150, so any alignment of left edges
                // shows up as a change in Box2's X.
                e1.SetRect(20, 20, 80, 40);
                e2.SetRect(150, 90, 60, 30);
                list.Add(e1);
                list.Add(e2);
                // The list is set on the object before the editor opens, so the editor starts with
                // both boxes.
                visu.VisualElemList = list;

                // The factory out value is discarded; only the compound view and its inner visual
                // editor are needed.
                var view = (CompoundVisualEditor)HostRunner.HostVerbs.OpenEditor("PLC/App/Visu", out IEditorViewFactory _);
                var editor = (VisualEditor)view.VisualEditor;
                // Nothing done yet: nothing to undo.
                Assert.False(view.CanExecuteStandardCommand(EditUndo));
                view.ExecuteStandardCommand(EditSelectAll);
                Assert.Equal(2, editor.SelectionCount);
                // Mode 0, as the next assertion expects, moves Box2's left edge from 150 to Box1's
                // 20.
                editor.AlignSelection(0);
                Assert.Equal(20, Rect(e2).X);
                // A single undo restores X 150, so the whole alignment was recorded as one undo
                // step.
                view.ExecuteStandardCommand(EditUndo);
                Assert.Equal(150, Rect(e2).X);
                // Mode 2 aligns the tops instead: Box2 keeps X 150 and takes Box1's Y 20, which
                // the stored object must show after the save.
                editor.AlignSelection(2);
                view.Save(true);
                // The object is read back from the object manager, not from the editor, so the
                // assertion sees what Save stored.
                var stored = (IVisualObject)SystemInstances.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid).Object;
                // Index 1 is Box2, the second element added to the list.
                Assert.Equal(new Point(150, 20), Rect(stored.VisualElemList[1]).Location);
            }
            finally
            {
                // The cleanup runs even when an assertion fails, so the frame and the source never
                // outlive this test.
                SystemInstances.Engine.Frame = null;
                repository.Sources.RemoveRepositorySource(source, true);
            }
        }

        [Fact]
        public void TheEditorsWindowIsMadeAndDestroyedInTheHostsFrameAndSavingMakesTheElementIdsUnique()
        {
            // Two elements share the id 1, a mistake the editor mends when it stores the visualization.
            var view = VisualEditorEditingTests.OpenTwoBoxes("IdsTest", 1, out IRepositorySource source, out IVisualElem e1, out IVisualElem e2);
            try
            {
                var editor = (VisualEditor)view.VisualEditor;
                // The editor's window exists as soon as the host opens the view.
                Assert.True(editor.IsHandleCreated);
                var visu = (IVisualObject3)editor.CurrentVisualObject;
                // UniqueId is 0 before the save and must still be 0 after it; only the element ids
                // change.
                Assert.Equal(0, visu.UniqueId);
                view.ExecuteStandardCommand(EditSelectAll);
                // With both boxes selected, a Right key press gives the visualization an edit
                // before it is saved.
                Run.Run("key", "VisualEditor", "Right");
                view.Save(true);
                // Both boxes started with id 1; after the save they carry 1 and 2 in list order.
                Assert.Equal(new[] { 1, 2 }, new[] { ((IVisualElem6)e1).Id, ((IVisualElem6)e2).Id });
                Assert.Equal(0, visu.UniqueId);
                // The correction is reported through the host's message storage, naming the
                // visualization.
                Assert.Contains(SystemInstances.MessageStorage.GetMessages(null), m => m.Text.Contains("element ids of the visualization \"Visu\" were corrected"));
                // Closing the view through the frame must also destroy the editor's window handle.
                SystemInstances.Engine.Frame.CloseView(view);
                Assert.False(editor.IsHandleCreated);
            }
            finally
            {
                SystemInstances.Engine.Frame = null;
                VisualEditorEditingTests.RemoveSource(source);
            }
        }
    }
}
