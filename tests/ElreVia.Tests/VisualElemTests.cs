/*
 * Checks components of the visual element model that the host creates by GUID through
 * ComponentManager: named styles and how they are stored, generated ST code and declarations,
 * identifiers tied to the compiler version, and type node trees. It also covers input assistant
 * categories, property listeners and delegates that read an element, and the trend and trace
 * configuration pages. Many tests first build a project with a device and an application through
 * HostRunner, because the components read the primary project. Element gives delegates member
 * values by path, and Kinds records the order of visitor calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Xml.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualObject;
using _3S.ElreVia.Host;
using _3S.ElreVia.InputAssistant;
using _3S.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem;
using Xunit;
using Run = HostRunner.Program;

namespace ElreVia.Tests
{
    /// <summary>The visual element model (070) as the host joins it.</summary>
    [Collection("Host")]
    public class VisualElemTests
    {
        [Fact]
        public void AStoredFontKeepsItsNamedColourBeforeItsExplicitOne()
        {
            // The factory makes named colours and fonts; a named style keeps its canonical name
            // besides its value.
            var factory = (INamedStyleElementFactory)ComponentManager.Singleton.CreateInstance(new Guid("5301F5EF-C052-42E0-B633-19A8F5B09064"));
            INamedStyleColor color = factory.CreateColorInstance(Color.Red, "Alarm-Color");
            var font = (FontDescription)factory.CreateFontInstance("Font-Title", "Verdana", 16, FontStyle.Bold, color);
            // Writes the font as an XML element and reads it back. The result is a NamedStyleFont
            // whose colour is still a named colour holding the original Red.
            XElement stored = ObjectArchive.Write("Object", font);
            var read = (NamedStyleFont)ObjectArchive.Read(stored);
            Assert.Equal("Font-Title", read.CanonicalName);
            Assert.Equal("Verdana", read.Name);
            Assert.Equal("Alarm-Color", ((INamedStyleColor)read.Color).CanonicalName);
            Assert.Equal(Color.Red.ToArgb(), ((INamedStyleColor)read.Color).OriginalColor.ToArgb());
            // An explicit colour replaces the named one.
            read.SetColor(Color.Blue);
            // After SetColor, Color is the plain Blue and no longer the named colour.
            Assert.Equal(Color.Blue, read.Color);
            // A null canonical name is refused with ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => factory.CreateFontInstance(null, "Verdana", 16, FontStyle.Bold, color));
        }

        [Fact]
        public void AnExecuteCommandItemGeneratesItsCommandByTagAndDeclaresItsVariables()
        {
            var item = (ExecuteCommandItem)ComponentManager.Singleton.CreateInstance(new Guid("B4BECA4D-99BA-4988-8C0E-EFC5C73CC20A"));
            item.Command = "NavigateURL";
            item.Parameter1 = "'https://example.org'";
            string code = item.GenerateSTCode(0, 4096, null);
            Assert.Contains("stProg := {p 4096}'https://example.org';", code);
            Assert.Contains("VISU_ITC_TAG_NAVIGATEURL, parameters);", code);
            // Two declarations come back, the first with Count 2 and type STRING(255) and the
            // second with Count 1.
            IVariableToDeclare[] decls = item.GenerateDeclarationSnippet2(0);
            Assert.Equal(new[] { 2, 1 }, decls.Select(d => d.Count));
            Assert.Equal("STRING(255)", decls[0].Type);
            // A command the item does not know generates nothing.
            item.Command = "Launch";
            // An unknown command yields an empty string, not null, and no declarations.
            Assert.Equal(string.Empty, item.GenerateSTCode(0, 4096, null));
            Assert.Empty(item.GenerateDeclarationSnippet2(0));
        }

        [Fact]
        public void TheHashtableFindsKeysWhateverTheirCase()
        {
            // The component is a Hashtable whose keys ignore case. Clone keeps the key comparer,
            // so the copy finds "MOTOR" and refuses "motor" as a duplicate of "Motor".
            var table = (Hashtable)ComponentManager.Singleton.CreateInstance(new Guid("02A85E84-EF2D-46FC-93F2-ACB0BBFF3EDA"));
            table.Add("Motor", 1);
            var copy = (Hashtable)table.Clone();
            Assert.Equal(1, copy["MOTOR"]);
            Assert.Throws<ArgumentException>(() => copy.Add("motor", 2));
        }

        [Fact]
        public void LibraryIdentifiersArePrefixedFromCompilerVersion3_2_1_20()
        {
            // A project is open (the alarm configuration's listener follows the change in it).
            if (SystemInstances.Engine.Projects.PrimaryProject == null)
                Run.Run("new-project", "Visu");
            // The version in use is saved, and finally restores it so that later tests compile as
            // before.
            Version before = SystemInstances.CompilerVersionMgr.CompilerVersion;
            int changes = 0;
            EventHandler counter = (s, e) => changes++;
            try
            {
                SystemInstances.CompilerVersionMgr.ChangeCompilerVersion(new Version(3, 2, 1, 0), out _);
                ILibraryIdentifiers flat = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
                Assert.Equal("IDialogManager", flat.IDialogManager);
                // Clients hear of a change of the set once, not of each call.
                LibraryIdentifiersFactory.LibraryIdentifersChanged += counter;
                SystemInstances.CompilerVersionMgr.ChangeCompilerVersion(new Version(3, 2, 1, 20), out _);
                ILibraryIdentifiers prefixed = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
                Assert.Equal("VisuElems.IDialogManager", prefixed.IDialogManager);
                Assert.Equal("VisuElems.VISU_ITC_TAG_READ_RECIPE", prefixed.InputTagIdentifiers.ReadRecipe);
                LibraryIdentifiersFactory.CreateLibraryIdentifiers();
                Assert.Equal(1, changes);
            }
            finally
            {
                // The handler is detached before the version is restored, so the restore counts
                // nowhere and leaves no handler on the static event.
                LibraryIdentifiersFactory.LibraryIdentifersChanged -= counter;
                SystemInstances.CompilerVersionMgr.ChangeCompilerVersion(before, out _);
            }
        }
        /// <summary>
        /// Records each visit as its kind and the node's name, such as "basic nSpeed"; the list
        /// follows the order of the Accept calls.
        /// </summary>
        private class Kinds : ITypeNodeVisitor
        {
            public readonly List<string> Visited = new List<string>();
            public void visit(IPointerTypeNode node) => Visited.Add("pointer " + node.Name);
            public void visit(IDynamicArrayNode node) => Visited.Add("dynamic " + node.Name);
            public void visit(IVisualizationNode node) => Visited.Add("visu " + node.Name);
            public void visit(IBasicTypeNode node) => Visited.Add("basic " + node.Name);
            public void visit(IArrayTypeNode node) => Visited.Add("array " + node.Name);
            public void visit(IStructuredTypeNode node) => Visited.Add("struct " + node.Name);
        }

        [Fact]
        public void TheGeneratorDescribesASignatureAndAControlsProperties()
        {
            var generator = (ITypeNodeTreeGenerator3)ComponentManager.Singleton.CreateInstance(new Guid("6CD846E5-C780-4553-8A9C-760BA8A2787E"));
            // Compiles PLC_PRG, with nSpeed and dwCount, into a fresh project's application.
            string file = Path.Combine(Path.GetTempPath(), "visuelem-prg.st");
            File.WriteAllText(file, "PROGRAM PLC_PRG\nVAR nSpeed : INT; dwCount : DWORD; END_VAR\ndwCount := dwCount + 1;\nEND_PROGRAM\n");
            Run.Run("new-project", "Visu");
            Run.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "PLC", "4096", "1000 0010");
            Run.Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App");
            Run.Run("compile", "D606AFCB-1826-4FE0-B6D4-B9E285176C8D", file, "PLC/App");
            // The signature of PLC_PRG comes from the application's compile context.
            ISignature sign = SystemInstances.LanguageModelMgr.GetCompileContext(Run.Find("PLC/App").ObjectGuid).GetSignature("PLC_PRG");
            ITypeNodeTree tree = generator.Generate(sign);
            // One node per variable, in declaration order, each shown as name, colon and type.
            Assert.Equal(new[] { "nSpeed : INT", "dwCount : DWORD" }, tree.TypeNodes.Select(n => n.ToString()));

            // A control's properties below its type, after the standard nodes; children get their index as id.
            var properties = new _3S.ElreVia.Host.HierarchicalProperties();
            // Creates an entry of the given kind and type without adding it; AddEntry or
            // AddEntryBelow places it.
            Func<NodeType, string, string, IHierarchicalPropertiesNodeBase> entry = (kind, stName, stType) =>
            {
                IHierarchicalPropertiesNodeBase e = properties.CreateEntry(kind, stName);
                e.DataEntry.VariableType = stType;
                return e;
            };
            // Value and Range are added with -1. AddEntry returns Range's id, and AddEntryBelow
            // takes that id as the parent, so Min and Max sit under Range.
            properties.AddEntry(entry(NodeType.PropertyNode, "Value", "INT"), -1);
            long lRange = properties.AddEntry(entry(NodeType.CategoryNode, "Range", "Range"), -1);
            properties.AddEntryBelow(entry(NodeType.PropertyNode, "Min", "REAL"), lRange);
            properties.AddEntryBelow(entry(NodeType.PropertyNode, "Max", "REAL"), lRange);
            // Passing the signature's tree puts its nodes first. The single root, Gauge, holds
            // nSpeed, dwCount, Value and Range in that order.
            ITypeNode root = generator.GenerateFromHierarchicalProperties(properties, "Gauge", tree, null).TypeNodes.Single();
            var kinds = new Kinds();
            root.Accept(kinds);
            // Only the root and its direct children are visited, not Min and Max, so Visited has
            // five entries, with Range counted as a struct.
            foreach (ITypeNode child in root)
                child.Accept(kinds);
            Assert.Equal(new[] { "struct Gauge", "basic nSpeed", "basic dwCount", "basic Value", "struct Range" }, kinds.Visited);
            // Child 3 of the root is Range (0 nSpeed, 1 dwCount, 2 Value, 3 Range), and its child
            // 1 is Max. Max's Id equals that index, and its path joins the names with dots.
            ITypeNode max = root.GetChild(3).GetChild(1);
            Assert.Equal("Gauge.Range.Max", max.CompletePath);
            Assert.Equal(1, max.Id);
            // An object that is not hierarchical properties gives ArgumentException, and a null
            // signature gives ArgumentNullException.
            Assert.Throws<ArgumentException>(() => generator.GenerateFromHierarchicalProperties(new object(), "Gauge", null, null));
            Assert.Throws<ArgumentNullException>(() => generator.Generate(null));
        }
        [Fact]
        public void TheTextListCategoryOffersTheRowsThatHaveAnId()
        {
            Run.Run("new-project", "Visu");
            // Creates a text list object named Texts at the top of the project.
            Run.Run("create", "5B4A3928-1706-4F5E-8D7C-6B5A49382716", "-", "Texts");
            int project = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            Guid texts = Run.Find("Texts").ObjectGuid;
            // The list is fetched for modification, edited and stored back with SetObject, which
            // the category then reads.
            IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToModify(project, texts);
            var list = (TextListObject)meta.Object;
            // Row 0 has the id "Start" in column 0 and its text in column 1. Row 1 has a text but
            // no id, so the category skips it.
            list.SetCell(0, 0, "Start");
            list.SetCell(0, 1, "Start the motor");
            list.SetCell(1, 1, "a text without an id");
            SystemInstances.ObjectMgr.SetObject(meta, true, null);
            IInputAssistantCategory category = new AvailableTextListsInputAssistantCategory(project, texts, "Texts");
            // Single holds because only row 0 is offered. The item's Name is the text and its
            // Origin is the id.
            IInputAssistantItem item = category.GetItems(false, project, texts).Single();
            Assert.Equal("Start the motor", item.Name);
            Assert.Equal("Start", ((IInputAssistantItem3)item).Origin);
        }
        [Fact]
        public void TheTrendCategoryOffersTheVariablesOfTheRecordingOfItsName()
        {
            // The type GUID of the variable items, with its braces, inserted twice below.
            const string Variable = "{2BCD54DC-A526-4402-8D85-2B8F4C645DEF}";
            string file = Path.Combine(Path.GetTempPath(), "visuelem-trend.xml");
            // The project has a device, an application, a manager and a recording named
            // Temperatures whose packet holds two variables. In the interpolated string, doubled
            // braces give literal braces around the other GUIDs, and {Variable} inserts the
            // constant.
            File.WriteAllText(file, $@"<Project><Object Type='{{2B5C6D3E-7A14-4F0B-8C9D-1E2F3A4B5C6D}}' Name='PLC'><Field Key='DeviceId'>plc</Field>
  <Object Type='{{639B491F-5557-464C-AF91-1471BAC9F549}}' Name='App'><Object Type='{{577030EC-AAEE-4406-9D12-AE8D333DD561}}' Name='Manager'>
    <Object Type='{{D47FF8BF-22C5-4DDC-8B3B-30ED33B4D468}}' Name='Temperatures'><Field Key='Packet' Type='{{6872DD04-C62A-45D3-B1C6-86039AE1A4A9}}'>
      <Field Key='PacketName'>Temperatures</Field><Field Key='Variables'><Item Type='{Variable}'><Field Key='VariableName'>PLC_PRG.rTemp1</Field></Item>
      <Item Type='{Variable}'><Field Key='VariableName'>PLC_PRG.rTemp2</Field></Item></Field></Field></Object></Object></Object></Object></Project>");
            Run.Run("open-project", file);
            int project = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            // The category is bound to a recording by name, not by object.
            IInputAssistantCategory category = new AvailableTrendVariableInputAssistantCategory("Temperatures");
            Assert.Equal(new[] { "PLC_PRG.rTemp1", "PLC_PRG.rTemp2" }, category.GetItems(false, project, Run.Find("PLC/App").ObjectGuid).Select(i => i.Name));
            // Outside an application, or for a name no recording has, the category lists nothing.
            Assert.Empty(category.GetItems(false, project, Run.Find("PLC").ObjectGuid));
            // Asked about an application with no recording named Humidity, the category also
            // offers nothing.
            Assert.Empty(new AvailableTrendVariableInputAssistantCategory("Humidity").GetItems(false, project, Run.Find("PLC/App").ObjectGuid));
        }
        /// <summary>The values of an element by their paths, as the element (GenericVisualElem, not in the build) holds them.</summary>
        private class Element : IVisualElem, IVisualElemMemberProvider
        {
            /// <summary>
            /// Every member has Id 0 and a settable Value.
            /// </summary>
            private class Member : IVisualElemMember
            {
                public long Id => 0;
                public object Value { get; set; }
            }

            /// <summary>
            /// Members are keyed by the exact path, case included.
            /// </summary>
            private readonly Dictionary<string, IVisualElemMember> _members = new Dictionary<string, IVisualElemMember>();

            /// <summary>
            /// The arguments alternate between path and value, so ("m_Bar", bar) maps m_Bar to a
            /// member holding the bar node. A repeated path keeps the later value, and an odd count
            /// throws on the last path.
            /// </summary>
            public Element(params object[] pathsAndValues)
            {
                for (int i = 0; i < pathsAndValues.Length; i += 2)
                    _members[(string)pathsAndValues[i]] = new Member { Value = pathsAndValues[i + 1] };
            }

            public string TypeName => "Element";

            public string InstanceName => "Element";

            /// <summary>
            /// Members that no test calls throw NotSupportedException, so an unexpected call fails
            /// the test.
            /// </summary>
            public void Init(IVisualElemInitData initData) => throw new NotSupportedException();

            public bool IsFrame => false;
            public IVisualFrameInfo FrameInformation => null;

            public Guid Identification => Guid.Empty;

            public Guid OwningObjectGuid { get; set; }
            public IInputConfiguration InputConfiguration => null;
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
            public string ElementName => null;
            public string Text => null;
            public ITypeNodeTree DescriptionTree => null;
            public void GetRect(ref System.Drawing.Rectangle rect, bool bOriginal, bool bNormalize) { }
            /// <summary>
            /// An unknown path gives null.
            /// </summary>
            public IVisualElemMember GetVisualElemMember(string stPath) => _members.TryGetValue(stPath, out IVisualElemMember m) ? m : null;
            /// <summary>
            /// bCreate and initValue are ignored, so no member is ever created and an unknown path
            /// still gives null.
            /// </summary>
            public IVisualElemMember GetVisualElemMember(string stPath, bool bCreate, object initValue) => GetVisualElemMember(stPath);
            public void Update(VisualUpdateFlags flags) { }
        }

        [Fact]
        public void TheBarsOrientationShowsTheScaleOfItsDirectionOnly()
        {
            var generator = (ITypeNodeTreeGenerator3)ComponentManager.Singleton.CreateInstance(new Guid("6CD846E5-C780-4553-8A9C-760BA8A2787E"));
            var properties = new _3S.ElreVia.Host.HierarchicalProperties();
            // Horizontal and Vertical, both BOOL, become children 0 and 1 of the Bar node, and
            // each then gets the attribute for its running direction.
            foreach (string stName in new[] { "Horizontal", "Vertical" })
            {
                IHierarchicalPropertiesNodeBase e = properties.CreateEntry(NodeType.PropertyNode, stName);
                e.DataEntry.VariableType = "BOOL";
                properties.AddEntry(e, -1);
            }
            ITypeNode bar = generator.GenerateFromHierarchicalProperties(properties, "Bar", null, null).TypeNodes.Single();
            ((TypeNodeAttributes)bar.GetChild(0).Attributes).AddAttribute("RunningDirectionHorizontal", "");
            ((TypeNodeAttributes)bar.GetChild(1).Attributes).AddAttribute("RunningDirectionVertical", "");
            var listener = (IComplexPropertyChangeListener)ComponentManager.Singleton.CreateInstance(new Guid("7642D8F5-A03B-449b-B584-4B4713EF82B6"));
            // The listener reaches the bar through the element's m_Bar member.
            var element = new Element("m_Bar", bar);
            // Value 1 selects vertical. PropertyChanged returns true, sets Visible to "false" on
            // the horizontal child, and leaves the vertical child without the attribute.
            object vertical = 1;
            Assert.True(listener.PropertyChanged(element, Guid.Empty, null, null, 0, null, ref vertical));
            Assert.Equal(new[] { "false", null }, new[] { bar.GetChild(0), bar.GetChild(1) }.Select(n => n.Attributes.GetAttributeValue("Visible")));
            // Value 0 reverses this: the vertical child is hidden, and the horizontal child's
            // attribute is gone (null).
            object horizontal = 0;
            listener.PropertyChanged(element, Guid.Empty, null, null, 0, null, ref horizontal);
            Assert.Equal(new[] { null, "false" }, new[] { bar.GetChild(0), bar.GetChild(1) }.Select(n => n.Attributes.GetAttributeValue("Visible")));
            // A string value is not handled, so PropertyChanged returns false.
            object text = "vertical";
            Assert.False(listener.PropertyChanged(element, Guid.Empty, null, null, 0, null, ref text));
        }

        [Fact]
        public void TheAlarmTableShowsTheRowsItsHeightHoldsBelowItsHeader()
        {
            var tableDelegate = (IAlarmTableComplexElementDelegate2)ComponentManager.Singleton.CreateInstance(new Guid("7BCD4C55-FDB9-4143-8DC7-7E77FF1F8352"));
            // Row height 20 and element height 90, with the column header shown; PriorityTo is 10,
            // and PriorityFrom is not given.
            tableDelegate.Initialize(new Element("GeneralTableConfiguration.RowHeight", (short)20, "m_StaticPosition.iHeight", (short)90,
                "GeneralTableConfiguration.ShowColumnHeader", true, "AlarmConfiguration.PriorityTo", (byte)10));
            // With these values the table holds 4 visible rows. The missing PriorityFrom reads as
            // 0 and PriorityTo as the 10 set.
            Assert.Equal(4, tableDelegate.GetMaximumNumberOfVisibleRows());
            Assert.Equal((0, 10), (tableDelegate.GetPriorityFrom(), tableDelegate.GetPriorityTo()));
            // Without a class of its own the table shows all classes.
            Assert.Equal(tableDelegate.GetAllValue(), tableDelegate.GetAlarmClasses());
        }

        [Fact]
        public void TheTrendRecordingPageWritesItsSettingsIntoTheRecordingAndAsksBeforeChangingTheNumberOfVariables()
        {
            // A device with an application, MainTask at an interval of t#2ms, and the recording
            // Temps under a manager.
            Run.Run("new-project", "Trend");
            Run.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "PLC", "4096", "1000 0010");
            Run.Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App");
            Run.Run("add-object", "977AAA11-CA74-4883-9815-218B43EEE295", "PLC/App", "Tasks");
            Run.Run("add-object", "EBBE0F73-C9FF-42E3-9DF9-113EF094F267", "PLC/App/Tasks", "MainTask");
            Run.Run("call", "/PLC/App/Tasks/MainTask", "set_Interval", "t#2ms");
            Run.Run("create", "577030EC-AAEE-4406-9D12-AE8D333DD561", "PLC/App", "Manager");
            Run.Run("add-object", "C0276A0A-2E1D-4017-8519-63C88BE435FB", "PLC/App/Manager", "Temps");
            IMetaObjectStub recording = Run.Find("PLC/App/Manager/Temps");
            // The view keeps what the controller shows under a name, which GetShown reads back.
            var view = new TraceConfigPageView();
            // The controller works on the recording through a storage configurator for the same
            // object.
            var page = new PELTELOR.ElreVia.VisualElem.Trend.Record.TrendRecordSettingsControlController(view, recording.ProjectHandle, Run.Find("PLC/App").ObjectGuid,
                Guid.Empty, ETraceMgrPacketConsumer.Recorder, new _3S.ElreVia.VisualElem.Trace.Record.TrendStorageConfigurator(recording.ProjectHandle, recording.ObjectGuid), null);
            // Choosing MainTask, then a cycle step of 5, gives 5 × 2 ms, so the time between
            // samples shows T#10ms.
            page.TaskChangedUpdateValues(new _3S.ElreVia.VisualElem.Trace.Common.Task.TaskWrapper("MainTask"));
            page.CycleStepChanged(5);
            // true selects interval-wise recording, stored as Intervalwise.
            page.TrendRecordsettingTypeChanged(true);
            page.IntervalValueChanged("15");
            page.LimitChanged(_3S.ElreVia.RuntimeStorage.FileLimit.StorageSize);
            page.StorageSizeChanged(16);
            // The first change of the maximum number of variables is asked about; the prompt's default answer is No.
            page.MaxNumberOfVariablesChanged("20");
            // Reading the recording shows each change written into it: Intervalwise, interval 15,
            // size limit 16, every 5 cycles, on MainTask. MaxNumberOfVariables stays 0 because the
            // prompt was answered No.
            var trend = (_3S.ElreVia.TrendRecordingObjects.ITrendRecordingObject3)SystemInstances.ObjectMgr.GetObjectToRead(recording.ProjectHandle, recording.ObjectGuid).Object;
            Assert.Equal((_3S.ElreVia.TrendRecordingObjects.ETrendRecordingMode.Intervalwise, 15u, 16ul, (byte)0, 5u, "MainTask"), (trend.RecordingMode, trend.IntervalTimeValue,
                ((_3S.ElreVia.RuntimeStorage.IStorageSizeLimit)trend.Limit).Size, trend.MaxNumberOfVariables, trend.Packet.EveryNCycles, trend.Packet.TaskName));
            // Both the derived time and the warning beside the variable count are shown.
            Assert.Equal(("T#10ms", Strings.Trendrecord_warning), (view.GetShown("Time between samples"), view.GetShown("MaxNumberOfVariables warning")));
        }

        [Fact]
        public void TheTrendRecordingPageWarnsOfAStorageIntervalThatIsNoNumber()
        {
            Run.Run("new-project", "Trend");
            Run.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "PLC", "4096", "1000 0010");
            Run.Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App");
            Run.Run("create", "577030EC-AAEE-4406-9D12-AE8D333DD561", "PLC/App", "Manager");
            Run.Run("add-object", "C0276A0A-2E1D-4017-8519-63C88BE435FB", "PLC/App/Manager", "Temps");
            IMetaObjectStub recording = Run.Find("PLC/App/Manager/Temps");
            var view = new TraceConfigPageView();
            var page = new PELTELOR.ElreVia.VisualElem.Trend.Record.TrendRecordSettingsControlController(view, recording.ProjectHandle, Run.Find("PLC/App").ObjectGuid,
                Guid.Empty, ETraceMgrPacketConsumer.Recorder, new _3S.ElreVia.VisualElem.Trace.Record.TrendStorageConfigurator(recording.ProjectHandle, recording.ObjectGuid), null);
            // "1o0" holds the letter o, so it is no number and the warning is shown under the
            // storage interval.
            page.StoreEveryNMillisecondsChanged("1o0");
            Assert.Equal(Strings.Trendrecord_warning, view.GetShown("TrendStorageStoreEveryNMilliseconds warning"));
        }

        [Fact]
        public void TheTrendRecordingLimitsAreTheDeviceTypesTargetSettingsOrTheRegisteredDefaults()
        {
            Run.Run("new-project", "Limits");
            // Two devices with different identification strings, so their target settings are
            // looked up separately.
            Run.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "PLC", "4096", "1000 0719");
            Run.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "Other", "4096", "1000 0720");
            var id = ((_3S.ElreVia.DeviceObject.IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(Run.Find("PLC").ProjectHandle, Run.Find("PLC").ObjectGuid).Object).DeviceIdentification;
            var manager = (TargetSettingsManager)SystemInstances.TargetSettingsMgr;
            // Three settings are set for PLC's device identification only.
            manager.SetValue(id, LocalTargetSettings.MAXVALUE_NUMBEROFRECORDS, "1000");
            manager.SetValue(id, LocalTargetSettings.MAXUNIT_STORAGESIZE, "MB");
            manager.SetValue(id, LocalTargetSettings.HIDENOLIMIT, "true");
            var settings = manager.Settings.GetTargetSettingsById(id);
            // The typed helpers read them back as the number 1000, the text MB and the flag true.
            Assert.Equal((1000, "MB", true), (LocalTargetSettings.MaxValueNumberOfRecords.GetIntValue(settings),
                LocalTargetSettings.MaxUnitStorageSize.GetStringValue(settings), LocalTargetSettings.HideNoLimit.GetBoolValue(settings)));
            // Nothing was set for Other, so it gets 0 records and HideNoLimit false, the
            // registered defaults.
            var other = ((_3S.ElreVia.DeviceObject.IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(Run.Find("Other").ProjectHandle, Run.Find("Other").ObjectGuid).Object).DeviceIdentification;
            Assert.Equal((0, false), (LocalTargetSettings.MaxValueNumberOfRecords.GetIntValue(manager.Settings.GetTargetSettingsById(other)),
                LocalTargetSettings.HideNoLimit.GetBoolValue(manager.Settings.GetTargetSettingsById(other))));
        }

        [Fact]
        public void TheTimeAxisPageSizesTheTraceBufferByItsLengthAndKeepsTheLastValidLength()
        {
            Run.Run("new-project", "Trace");
            var view = new TraceConfigPageView();
            var packet = new TraceMgrPacket();
            var axis = new AxisSettings();
            // The controller works on the given packet, and Initialize then binds it to the time
            // axis.
            var page = new PELTELOR.ElreVia.VisualElem.Trace.Appearance.Axis.AxisSettingsControlController(view, packet, 2000, 0, Guid.Empty,
                ETraceMgrPacketConsumer.Visualization, Guid.Empty, null);
            page.Initialize(axis, EAxis.TimeAxis, packet, ETraceMgrPacketConsumer.Visualization);
            // Before any change the length shows as T#10s.
            Assert.Equal("T#10s", view.GetShown("Length"));
            page.DisplayModeChanged(EAxisScaleMode.SlidingWindow);
            // In a sliding window, T#20s sets the axis range to 20000 and the packet's buffer to
            // 10000 entries.
            page.LengthChanged("T#20s");
            Assert.Equal((20000.0, 10000ul), (axis.Range, packet.BufferEntries));
            // "20 seconds" is no TIME literal. The configuration becomes invalid and
            // ErrInvalidFormat is shown, while the range keeps the 20000 of the last valid length.
            page.LengthChanged("20 seconds");
            Assert.False(page.HasValidConfiguration(out string _));
            Assert.Equal((20000.0, Strings.ErrInvalidFormat), (axis.Range, view.GetShown("Length error")));
        }

        [Fact]
        public void TheTrendVariablesPageAddsATypedVariableAndDeletesTheSelectedOnes()
        {
            // The packet starts with two variables, which fill rows 0 and 1.
            var packet = new TraceMgrPacket { Variables = new ITraceMgrVariable[] { new TraceMgrVariable { VariableName = "PLC_PRG.rTemp1" }, new TraceMgrVariable { VariableName = "PLC_PRG.rTemp2" } } };
            using (var form = new System.Windows.Forms.Form())
            {
                var page = new PELTELOR.ElreVia.VisualElem.Trend.Appearance.Variable_settings.TrendVariableSettingsControl();
                form.Controls.Add(page);
                // The page is put on a form and shown, so its table and list view exist before
                // editing.
                page.Initialize(packet, 0, Guid.Empty, ETraceMgrPacketConsumer.Visualization, null, "App");
                form.Show();
                var table = page.Controls.OfType<_3S.ElreVia.Controls.Controls.TreeTableView>().Single();
                // Row 2 is given GVL.rAmbient and row 3 only a blank.
                table.EditCell(table.GetNodeAtRow(2), 0, "GVL.rAmbient");
                table.EditCell(table.GetNodeAtRow(3), 0, " ");
                var rows = table.Controls.OfType<System.Windows.Forms.ListView>().Single();
                // Rows 0 and 3 are selected, and Delete is sent through the protected OnKeyDown by
                // reflection. The packet keeps rTemp2 and GVL.rAmbient, and the table keeps three
                // rows.
                rows.Items[0].Selected = true;
                rows.Items[3].Selected = true;
                typeof(System.Windows.Forms.Control).GetMethod("OnKeyDown", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(table, new object[] { new System.Windows.Forms.KeyEventArgs(System.Windows.Forms.Keys.Delete) });
                Assert.Equal(new[] { "PLC_PRG.rTemp2", "GVL.rAmbient" }, packet.Variables.Select(v => v.VariableName));
                Assert.Equal(3, table.GetNodeCount(false));
            }
        }
    }
}
