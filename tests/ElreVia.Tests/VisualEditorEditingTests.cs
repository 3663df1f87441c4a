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
    /// <summary>069's visual editor's copy, paste and delete, through its standard commands as the host calls them, and its background dialog.</summary>
    [Collection("Host")]
    public class VisualEditorEditingTests
    {
        private static readonly Guid EditCopy = new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");
        private static readonly Guid EditPaste = new Guid("{73A7678B-2707-44f6-963B-8A4B3C05A331}");
        private static readonly Guid EditDelete = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");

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
            File.WriteAllText(Path.Combine(dir, "EditingTest.profile"), "Version\t3.5.16.0\n");
            File.WriteAllText(Path.Combine(dir, "EditingTest.elements"), "VisuElemEdRect\tRectangle\tVisuElems, 4.1.0.0 (System)\t\n");
            var repository = (IVisualElementRepository)ComponentManager.Singleton.GetSystemInstanceOrCreate(new Guid("0C6B5A49-3D28-4E17-9F06-8A7B6C5D4E31"));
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
                e1.SetRect(20, 20, 80, 40);
                e2.SetRect(150, 90, 60, 30);
                list.Add(e1);
                list.Add(e2);
                visu.VisualElemList = list;

                var view = (CompoundVisualEditor)HostRunner.HostVerbs.OpenEditor("PLC/App/Visu", out IEditorViewFactory _);
                var editor = (VisualEditor)view.VisualEditor;
                editor.SelectVisualElem(e2);
                view.ExecuteStandardCommand(EditCopy);
                Assert.True(view.CanExecuteStandardCommand(EditPaste));
                view.ExecuteStandardCommand(EditPaste);
                IVisualElem pasted = Elements(stub).Single(e => e.Selected);
                Assert.NotSame(e2, pasted);
                Assert.Equal(3, ((IVisualElem6)pasted).Id);
                Assert.NotEqual("Box2", pasted.InstanceName);
                Assert.NotEqual(e2.Identification, pasted.Identification);

                editor.SelectVisualElem(e1);
                view.ExecuteStandardCommand(EditDelete);
                IVisualElem[] left = Elements(stub);
                Assert.DoesNotContain(e1, left);
                Assert.Contains(pasted, left);

                // The background dialog: colour and an image chosen, OK takes them into the visualization.
                Run.Run("dialog", Path.Combine(dir, "background.png"), "_cbUseColor=true", "_cbUseImage=true", "_cbImage=Images.Logo", "_btnOK");
                editor.OpenBackgroundEditor(null);
                IBackgroundSettings background = ((IVisualElemList3)((IVisualObject)SystemInstances.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid).Object).VisualElemList).Background;
                Assert.True(background.UseBackgroundColor);
                Assert.True(background.UseBackgroundBitmap);
                Assert.Equal("Images.Logo", background.BackgroundBitmapId);
            }
            finally
            {
                SystemInstances.Engine.Frame = null;
                repository.Sources.RemoveRepositorySource(source, true);
            }
        }
    }
}
