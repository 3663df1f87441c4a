/*
 * Checks that the data sources' frame table lists, as a tree, the visualizations a start
 * visualization shows through its frames, including frames nested in groups. The project is built
 * through the host runner's commands, with two applications and three visualizations, and element
 * lists are then set on the stored objects. The table is created through reflection with a caching
 * algorithm helper, and each root's ToString renders its subtree indented by two spaces per level.
 * The Elem stub implements only what the traversal reads; every other member throws
 * NotSupportedException, so any unexpected use fails the test.
 */
using System;
using System.Linq;
using System.Reflection;
using _3S.ElreVia.Core;
using _3S.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>The data sources' visual call tree (072) through the part's own classes, over visualizations of the host's object manager.</summary>
    [Collection("Host")]
    public class VisuDataSourcesTests
    {
        /// <summary>An element of a visualization: a group (its sub-elements) or a frame (the visualizations it shows).</summary>
        private class Elem : IVisualElem8, IVisualFrameInfo, ITypeNodeTree
        {
            /// <summary>
            /// A non-null array makes the element a frame; the names are looked up as
            /// visualizations of the application.
            /// </summary>
            public string[] ContainedVisualizations { get; set; }
            public VisualObjectTests.ElementList Sub { get; set; }
            /// <summary>
            /// Counts Update calls, so the test can check the frame was updated exactly once while
            /// the table was built.
            /// </summary>
            public int Updates { get; private set; }
            public string InstanceName { get; set; }
            /// <summary>
            /// Groups and frames differ only in this: a group has Sub set and
            /// ContainedVisualizations null.
            /// </summary>
            public bool IsFrame => ContainedVisualizations != null;
            /// <summary>
            /// Returning the element itself lets the traversal read ContainedVisualizations through
            /// IVisualFrameInfo.
            /// </summary>
            public IVisualFrameInfo FrameInformation => IsFrame ? this : null;
            /// <summary>
            /// Null for a frame, which has no sub-elements.
            /// </summary>
            public IVisualElemList GetSubElements() => Sub;
            public ITypeNodeTree DescriptionTree => this;
            public ITypeNode[] TypeNodes => new ITypeNode[0];
            public void Update(VisualUpdateFlags flags) => Updates++;
            public void Accept(ITypeNodeVisitor visitor) => throw new NotSupportedException();
            public void MergeWithLanguageModel(_3S.ElreVia.Core.LanguageModel.ISignature newRootSign) => throw new NotSupportedException();
            public IInputEvent[] InputEvents => new IInputEvent[0];
            public string TypeName => "VisuFbFrame";
            public Guid Identification => Guid.Empty;
            public IVisualElemMember GetVisualElemMember(string stPath) => null;
            public Guid OwningObjectGuid { get; set; }
            public IInputConfiguration InputConfiguration => null;
            public string ElementName => TypeName;
            public string Text => string.Empty;
            public void GetRect(ref System.Drawing.Rectangle rect, bool bOriginal, bool bNormalize) => throw new NotSupportedException();
            public void Init(IVisualElemInitData initData) => throw new NotSupportedException();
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
            /// <summary>
            /// Every stub reports id 0; setting it throws.
            /// </summary>
            int IVisualElem6.Id { get => 0; set => throw new NotSupportedException(); }
            IVisualElemEditState IVisualElem6.EditState { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
            void IVisualElem8.HandleKeyboardEvent(bool bDown, System.Windows.Forms.Keys key, System.Windows.Forms.Keys modifiers, int iMouseX, int iMouseY) => throw new NotSupportedException();
            _3S.ElreVia.Core.Objects.IUndoableAction[] IVisualElem8.HandleMouse(System.Windows.Forms.Control control, MessageType mtType, int x, int y, ref bool bProcessed) => throw new NotSupportedException();
            void IVisualElem8.SetTargetConstraints(IVisualElemTargetConstraint[] targetConstraints) => throw new NotSupportedException();
            bool IVisualElem8.SupportsText() => throw new NotSupportedException();
            IVisualElemMember IVisualElem8.GetVisualElemMember(string stPath, bool bCreate, object initValue) => throw new NotSupportedException();
            ITypeNode IVisualElem2.GetTypeNodeByObject(object obj) => throw new NotSupportedException();
        }

        /// <summary>
        /// The frame names "Detail" and "detail" both resolve to Detail, the second under the
        /// unique name Detail_1, while "Missing" is dropped. The visualization of the other
        /// application does not appear.
        /// </summary>
        [Fact]
        public void TheFrameTableHoldsTheApplicationsVisualizationsAndTheFramesInGroupsWithUniqueInstanceNames()
        {
            HostRunner.Program.Run("new-project", "Visu");
            HostRunner.Program.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "PLC", "4096", "1000 0010");
            HostRunner.Program.Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App");
            HostRunner.Program.Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "Other");
            // Each path is split at its last '/' into the parent path and the new object's name,
            // e.g. "PLC/App" and "MainVisu".
            foreach (string visu in new[] { "PLC/App/MainVisu", "PLC/App/Detail", "PLC/Other/Foreign" })
                HostRunner.Program.Run("add-object", "0F0E35E5-58B9-4D14-BD89-8EFA76F5FEB4", visu.Substring(0, visu.LastIndexOf('/')), visu.Substring(visu.LastIndexOf('/') + 1));
            int h = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            VisualObject Visu(string stPath) => (VisualObject)SystemInstances.ObjectMgr.GetObjectToRead(h, HostRunner.Program.Find(stPath).ObjectGuid).Object;
            var frame = new Elem { InstanceName = "Frame1", ContainedVisualizations = new[] { "Detail", "detail", "Missing" } };
            // The frame sits inside a group, so the table must descend into sub-elements to find
            // it; Detail gets an empty list so it has no frames of its own.
            Visu("PLC/App/MainVisu").VisualElemList = new VisualObjectTests.ElementList { new Elem { InstanceName = "Group1", Sub = new VisualObjectTests.ElementList { frame } } };
            Visu("PLC/App/Detail").VisualElemList = new VisualObjectTests.ElementList();

            Assembly part = typeof(VisualObject).Assembly;
            // The true argument lets Activator use the helper's nonpublic parameterless
            // constructor.
            object algorithms = Activator.CreateInstance(part.GetType("PELTELOR.ElreVia.VisualObject.CachingVisualizationAlgorithmHelper"), true);
            // CreateFrameTable is static, so it is invoked with a null target and takes the
            // project handle, the start visualization's GUID and the helper.
            var roots = (Array)part.GetType("PELTELOR.ElreVia.VisualObject.DataSourcesSupport.CommonDatasources").GetMethod("CreateFrameTable")
                .Invoke(null, new[] { h, HostRunner.Program.Find("PLC/App/MainVisu").ObjectGuid, algorithms });

            // Roots are MainVisu and Detail; under MainVisu the group is not shown, only Frame1
            // with its two resolved targets.
            Assert.Equal(new[] { "MainVisu\n  Frame1\n    Detail\n    Detail_1", "Detail" }, roots.Cast<object>().Select(r => r.ToString()));
            Assert.Equal(1, frame.Updates);
        }
    }
}
