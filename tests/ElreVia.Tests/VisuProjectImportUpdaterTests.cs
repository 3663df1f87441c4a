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
        /// <summary>An imported frame that names its visualizations without their library and opens a dialog visualization.</summary>
        private class ImportedFrame : IVisualElem8, IVisualFrameInfo3, IInputEvent, IInputAction, IInputActionReferencesVisualizations, ITypeNodeTree
        {
            public string[] ContainedVisualizations { get; set; } = { "Header", "Local" };
            public void UpdateReferenceNames(string[] names) => ContainedVisualizations = names;
            public IVisualFrameInfo FrameInformation => this;
            public bool IsFrame => true;
            public IInputEvent[] InputEvents => new IInputEvent[] { this };
            public IInputAction[] Actions => new IInputAction[] { this };
            public string[] ReferencedVisuNames => new[] { "VisuDialogs.Numpad" };
            public ITypeNodeTree DescriptionTree => this;
            public ITypeNode[] TypeNodes => new ITypeNode[0];
            public void Accept(ITypeNodeVisitor visitor) => throw new NotSupportedException();
            public void MergeWithLanguageModel(_3S.ElreVia.Core.LanguageModel.ISignature newRootSign) => throw new NotSupportedException();
            public string EventName => "OnMouseClick";
            public object Clone() => this;
            public IVisualElemList GetSubElements() => throw new NotSupportedException();
            public string TypeName => throw new NotSupportedException();
            public string InstanceName => throw new NotSupportedException();
            public Guid Identification => throw new NotSupportedException();
            public IVisualElemMember GetVisualElemMember(string stPath) => throw new NotSupportedException();
            public Guid OwningObjectGuid { get; set; }
            public IInputConfiguration InputConfiguration => throw new NotSupportedException();
            public string ElementName => throw new NotSupportedException();
            public string Text => throw new NotSupportedException();
            public void GetRect(ref System.Drawing.Rectangle rect, bool bOriginal, bool bNormalize) => throw new NotSupportedException();
            public void Init(IVisualElemInitData initData) => throw new NotSupportedException();
            public void Load(System.Windows.Forms.Control control, IVisualElem elem) => throw new NotSupportedException();
            public void Save(System.Windows.Forms.Control control) => throw new NotSupportedException();
            public string GenerateSTCode(IInputCodeGenerationData data) => throw new NotSupportedException();
            bool IVisualElem.Selected { get => false; set => throw new NotSupportedException(); }
            event VisualElementChangedHandler IVisualElem.ElementChanged { add { } remove { } }
            void IVisualElem.GetModifyPoint(ref int nModifyPoint, ref System.Drawing.Point pElemPoint) => throw new NotSupportedException();
            object IVisualElem.GetPropertyNodeAsObject(object obj) => throw new NotSupportedException();
            object IVisualElem.GetPropertyRootNode() => throw new NotSupportedException();
            bool IVisualElem.HandleMouse(System.Windows.Forms.Control control, MessageType mtType, int x, int y) => throw new NotSupportedException();
            bool IVisualElem.HandleMouseOnCreate(System.Windows.Forms.Control control, MessageType mtType, int x, int y) => throw new NotSupportedException();
            void IVisualElem.Offset(int xOffset, int yOffset) => throw new NotSupportedException();
            void IVisualElem.SetRect(int x, int y, int width, int height) => throw new NotSupportedException();
            void IVisualElem.UpdateChanges() => throw new NotSupportedException();
            void IVisualElem.Update(VisualUpdateFlags flags) => throw new NotSupportedException();
            string IVisualElem.InstanceName { get => InstanceName; set => throw new NotSupportedException(); }
            Guid IVisualElem.Identification { get => Identification; set => throw new NotSupportedException(); }
            void IVisualElem.ModifyPoint(int nModifyPoint, int xOffset, int yOffset, System.Drawing.Point pElemPoint, ModifyPointAction modifyPointAction) => throw new NotSupportedException();
            void IVisualElem.GetRect(ref System.Drawing.Rectangle rect, bool pattern) => throw new NotSupportedException();
            System.Collections.ArrayList IVisualElem.PropertiesChanged(_3S.ElreVia.PropertyView.IPropertyViewNode[] nodes, System.Collections.ArrayList values) => throw new NotSupportedException();
            void IVisualElem4.UpdateElementSpecificLanguageModelGuids() => throw new NotSupportedException();
            event EventHandler<_3S.ElreVia.VisualObject.VisualElementHotkeyConfigurationChangedEventArgs> IVisualElem7.HotkeysChanged { add { } remove { } }
            void IVisualElem7.SetHotkeysInformation(_3S.ElreVia.VisualObject.IAvailableHotkeysProvider availableHotkeysProvider, _3S.ElreVia.VisualObject.IHotkeysConfiguration hotkeysConfiguration) => throw new NotSupportedException();
            IInputConfiguration IVisualElem4.GetInputConfiguration(ITypeNodeTree tntAccording) => throw new NotSupportedException();
            IVisualElemMemberList IVisualElem5.MemberList => throw new NotSupportedException();
            IVisualElem[] IVisualElem5.NestedElements => null;
            object IVisualElem5.GetAdditionalData(string stWhichData) => null;
            IInputEvent[] IVisualElem5.InternalInputEvents => null;
            int IVisualElem6.Id { get => 0; set => throw new NotSupportedException(); }
            IVisualElemEditState IVisualElem6.EditState { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
            void IVisualElem8.HandleKeyboardEvent(bool bDown, System.Windows.Forms.Keys key, System.Windows.Forms.Keys modifiers, int iMouseX, int iMouseY) => throw new NotSupportedException();
            _3S.ElreVia.Core.Objects.IUndoableAction[] IVisualElem8.HandleMouse(System.Windows.Forms.Control control, MessageType mtType, int x, int y, ref bool bProcessed) => throw new NotSupportedException();
            void IVisualElem8.SetTargetConstraints(IVisualElemTargetConstraint[] targetConstraints) => throw new NotSupportedException();
            bool IVisualElem8.SupportsText() => throw new NotSupportedException();
            IVisualElemMember IVisualElem8.GetVisualElemMember(string stPath, bool bCreate, object initValue) => throw new NotSupportedException();
            ITypeNode IVisualElem2.GetTypeNodeByObject(object obj) => throw new NotSupportedException();
        }


        [Fact]
        public void FramesGetTheirLibrarysNameAndADialogReferenceAddsTheDialogsLibrary()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            File.WriteAllText(Path.Combine(dir, "Util.library"), "<Project><Object Name=\"Header\" Type=\"{7C48E5FD-7511-4B41-A383-7D950227615F}\" /></Project>");
            HostRunner.Program.Run("new-project", "Visu");
            HostRunner.Program.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "PLC", "4096", "1000 0010");
            HostRunner.Program.Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App");
            HostRunner.Program.Run("create", "9F8E7D6C-5B4A-4093-C2B1-A09E8D7C6B5A", "PLC/App", "Libraries");
            HostRunner.Program.Run("add-library", "PLC/App/Libraries", Path.Combine(dir, "Util.project"));
            HostRunner.Program.Run("add-library", "PLC/App/Libraries", "Missing, 1.0.0.0 (Acme)");
            HostRunner.Program.Run("add-object", "0F0E35E5-58B9-4D14-BD89-8EFA76F5FEB4", "PLC/App", "MainVisu");
            int h = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            var frame = new ImportedFrame();
            ((PELTELOR.ElreVia.VisualObject.VisualObject)SystemInstances.ObjectMgr.GetObjectToRead(h, HostRunner.Program.Find("PLC/App/MainVisu").ObjectGuid).Object).VisualElemList = new VisualObjectTests.ElementList { frame };

            // The import makes the updater; the project's libraries are then loaded (the handler it attached runs once).
            HostRunner.Program.Run("call", "$u=PELTELOR.ElreVia.VisualObject.VisuProjectImportUpdater", "new", h.ToString());
            IProject library = SystemInstances.Engine.Projects.OpenProject(Path.Combine(dir, "Util.library"));
            // The imported frame gives no code: the visualization's language model is not updated.
            SystemInstances.Engine.BeginSuppressUpdateLanguageModel();
            try
            {
                HostRunner.Program.Run("call", "$u", "AddVisualization", "PLC/App/MainVisu");
                HostRunner.Program.Run("call", "$u", "ExecuteUpdates");
            }
            finally
            {
                SystemInstances.Engine.EndSuppressUpdateLanguageModel();
                library.Close();
            }
            Assert.Equal(new[] { Path.Combine(dir, "Util.project") + ".Header", "Local" }, frame.ContainedVisualizations);
            var libraries = (_3S.ElreVia.LibManObject.ILibManObject)SystemInstances.ObjectMgr.GetObjectToRead(h, HostRunner.Program.Find("PLC/App/Libraries").ObjectGuid).Object;
            Assert.Contains("#VisuDialogs", libraries.GetAllLibraries(false).Select(l => l.Name));
        }
    }
}
