/*
 * Tests of a visualization's interface editor and of the compare of two interfaces. OpenEditor
 * makes a new project with an application and a visualization and takes the interface
 * configuration from a HierarchicalPropertiesEditorHost. It then initializes the component-made
 * editor with that same host, so each editor command shows in the config that Names reads back.
 * The compare tests change two visualizations' interfaces directly, build diff trees through the
 * provider, and take a right value or entry into the left. The last test reaches the input
 * assistant's interface variables category by reflection.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Host;
using _3S.ElreVia.ProjectCompare;
using _3S.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor;
using Xunit;
using Run = HostRunner.Program;

namespace ElreVia.Tests
{
    /// <summary>069's interface editor on a visualization's interface, as the host's page creates and drives it, and its input
    /// assistant's interface variables.</summary>
    [Collection("Host")]
    public class HierarchicalPropertiesEditorTests
    {
        /// <summary>
        /// Command ids handed to ExecuteStandardCommand; the tests expect them to delete the
        /// selection and to undo one step.
        /// </summary>
        private static readonly Guid EditDelete = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");
        private static readonly Guid EditUndo = new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");

        /// <summary>
        /// Joins entry names in flat order with single spaces, so each assert checks the shown
        /// order, with a child after its parent, as in "Velocity Limits Max".
        /// </summary>
        private static string Names(IHierarchicalProperties config)
            => string.Join(" ", config.EntriesFlat.Select(e => e.DataEntry.Name));

        /// <summary>A new visualization's interface editor, shown in a form, as the host's page opens it.</summary>
        private static IHierarchicalPropertiesEditor OpenEditor(Form form, out IHierarchicalProperties config)
        {
            Run.Run("new-project", "P");
            Run.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "PLC", "4096", "1000 0010");
            Run.Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App");
            Run.Run("create", "7C48E5FD-7511-4B41-A383-7D950227615F", "PLC/App", "Visu");
            IMetaObjectStub visu = Run.Find("PLC/App/Visu");
            // The host serves as both providers passed to Initialize below and gives the interface
            // of this project's visualization.
            var host = new HierarchicalPropertiesEditorHost(visu.ProjectHandle, visu.ObjectGuid);
            // This config is the one the editor changes, so Names(config) reflects every editor
            // command.
            config = (IHierarchicalProperties)host.GetHierarchicalProperties(false);
            var editor = (IHierarchicalPropertiesEditor)ComponentManager.Singleton.CreateInstance(new Guid("{A15A6199-3510-4354-82E1-B76AAE587FFD}"));
            editor.Initialize(host, host, HierarchicalPropertiesEditorMode.Visualization);
            form.Controls.Add(editor.Control);
            // Showing the form creates the control's handles, and DoEvents handles pending
            // messages before commands are sent.
            form.Show();
            Application.DoEvents();
            return editor;
        }

        [Fact]
        public void TheEditorAddsMovesRemovesAndUndoesEntriesOfTheInterface()
        {
            using (var form = new Form())
            {
                IHierarchicalPropertiesEditor editor = OpenEditor(form, out IHierarchicalProperties config);

                // New nodes get names numbered per kind: Category1, then Property1 and Property2.
                editor.AddCategoryNode();
                editor.AddNode();
                editor.AddNode();
                Assert.Equal("Category1 Property1 Property2", Names(config));
                // The move acts on the selection, which is the last added node, Property2, as the
                // result shows.
                editor.MoveSelectedNodesUp();
                Assert.Equal("Category1 Property2 Property1", Names(config));
                // The user renames the property in its row; undone, it has its name again.
                var view = editor.Control.Controls.OfType<_3S.ElreVia.Controls.Controls.TreeTableView>().Single();
                // Child 1 of the model's root is the second row, Property2 after the move; column
                // 0 holds the name.
                view.EditCell(view.GetViewNode(view.Model.Sentinel.GetChild(1)), 0, "Speed");
                Assert.Equal("Category1 Speed Property1", Names(config));
                // Undo takes back only the rename, leaving the earlier move in place.
                editor.ExecuteStandardCommand(EditUndo);
                Assert.Equal("Category1 Property2 Property1", Names(config));
                // A second description is not added: an interface has one at most.
                editor.AddDescriptionNode();
                editor.AddDescriptionNode();
                Assert.Single(config.Entries.OfType<IHierarchicalDescriptionNode>());

                // The new description is selected: deleted, then back in its place (with the same id).
                long lDescription = config.Entries.OfType<IHierarchicalDescriptionNode>().Single().Id;
                editor.ExecuteStandardCommand(EditDelete);
                Assert.Equal("Category1 Property2 Property1", Names(config));
                editor.ExecuteStandardCommand(EditUndo);
                // Undo puts the description back at the end, where it had been added.
                Assert.Equal("Category1 Property2 Property1 Description1", Names(config));
                Assert.NotNull(config.GetEntry(lDescription));
                // Undone further: the description's adding, then the move.
                editor.ExecuteStandardCommand(EditUndo);
                editor.ExecuteStandardCommand(EditUndo);
                // The two steps undo the description's adding and then the move, so Property1 is
                // before Property2 again.
                Assert.Equal("Category1 Property1 Property2", Names(config));
            }
        }

        [Fact]
        public void TheDefaultFramePropertiesComeWithTheFirstEntryAndGoWithTheLast()
        {
            // Sets global standard properties: the test expects Visible and Enabled to come with
            // the first entry, and Position to be added only by AddAllStandardPropertyNodes.
            HierarchicalStandardPropertiesUtils.SetStandardFrameProperties(new[] { "Visible", "Enabled" }, new[] { "Position" });
            try
            {
                using (var form = new Form())
                {
                    IHierarchicalPropertiesEditor editor = OpenEditor(form, out IHierarchicalProperties config);
                    editor.AddNode();
                    // The first AddNode brings the two defaults in ahead of the new property.
                    Assert.Equal("Visible Enabled Property1", Names(config));
                    editor.AddAllStandardPropertyNodes();
                    Assert.Equal("Visible Enabled Property1 Position", Names(config));
                    // Select all leaves the defaults out; once the others are deleted, the defaults go too.
                    editor.ExecuteStandardCommand(new Guid("{1C36CA5E-E26D-4edc-9AB7-C7D87690C328}"));
                    // The delete removes Property1 and Position; with nothing else left, Visible
                    // and Enabled go too.
                    editor.ExecuteStandardCommand(EditDelete);
                    Assert.Empty(config.Entries);
                    // One step back: all in their places again.
                    editor.ExecuteStandardCommand(EditUndo);
                    Assert.Equal("Visible Enabled Property1 Position", Names(config));
                }
            }
            finally
            {
                // Runs in finally because the setting is global; later editors then get no
                // standard frame properties.
                HierarchicalStandardPropertiesUtils.SetStandardFrameProperties(null, null);
            }
        }

        [Fact]
        public void TheCompareOfTwoInterfacesTakesARightValueAndEntryIntoTheLeft()
        {
            Run.Run("new-project", "P");
            Run.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "PLC", "4096", "1000 0010");
            Run.Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App");
            Run.Run("create", "7C48E5FD-7511-4B41-A383-7D950227615F", "PLC/App", "A");
            Run.Run("create", "7C48E5FD-7511-4B41-A383-7D950227615F", "PLC/App", "B");
            IObject a = SystemInstances.ObjectMgr.GetObjectToRead(Run.Find("PLC/App/A").ProjectHandle, Run.Find("PLC/App/A").ObjectGuid).Object;
            IObject b = SystemInstances.ObjectMgr.GetObjectToRead(Run.Find("PLC/App/B").ProjectHandle, Run.Find("PLC/App/B").ObjectGuid).Object;
            // Both objects are used as IVisualObject9, and their interfaces are changed directly,
            // without an editor.
            IHierarchicalProperties left = ((IVisualObject9)a).FrameInterfaceConfiguration, right = ((IVisualObject9)b).FrameInterfaceConfiguration;
            left.AddEntry(left.CreateEntry(NodeType.PropertyNode, "Speed"), -1);
            right.AddEntry(right.CreateEntry(NodeType.PropertyNode, "Velocity"), -1);
            // AddEntry returns the new entry's id, which places Max below Limits.
            long lLimits = right.AddEntry(right.CreateEntry(NodeType.CategoryNode, "Limits"), -1);
            right.AddEntryBelow(right.CreateEntry(NodeType.PropertyNode, "Max"), lLimits);

            var provider = new HierarchicalPropertiesDiffContentProvider();
            provider.Initialize(new HierarchicalPropertiesProviderFromObject());
            // Each tree is built from the object's interface; its top children are the interface's
            // top entries, in order.
            IDiffGenericNode leftTree = provider.GetTree(a, null), rightTree = provider.GetTree(b, null);
            Assert.Equal(new[] { "Speed" }, leftTree.ChildNodes.Select(n => n.GetString()));
            Assert.Equal(new[] { "Velocity", "Limits" }, rightTree.ChildNodes.Select(n => n.GetString()));
            // A property's first setting is its name.
            IDiffGenericNode leftName = leftTree.ChildNodes[0].ChildNodes[0].ChildNodes[0], rightName = rightTree.ChildNodes[0].ChildNodes[0].ChildNodes[0];
            // EqualsFlat compares just these two nodes, and their values Speed and Velocity
            // differ.
            Assert.False(leftName.EqualsFlat(rightName));
            var pair = new DiffGenericNodePair(leftName, rightName, null);
            Assert.True(provider.CanAcceptSingle(pair));
            // Accepting takes the right value into the left and marks the provider dirty; Finish
            // then writes it into object a, after which the entry is named Velocity.
            Assert.True(provider.AcceptSingle(pair));
            Assert.True(provider.IsDirty());
            provider.Finish(a, true);
            Assert.Equal("Velocity", left.Entries.Single().DataEntry.Name);

            // The right category, inserted into the left list, comes with its property.
            ((IDiffGenericListNode)leftTree).InsertAndDeleteFromList(a, new[] { (IDiffGenericListMemberNode)rightTree.ChildNodes[1] }, new IDiffGenericListMemberNode[0]);
            Assert.Equal("Velocity Limits Max", Names(left));
        }

        [Fact]
        public void TheCompareTellsTwoDifferentStandardPropertiesApart()
        {
            Run.Run("new-project", "P");
            Run.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "PLC", "4096", "1000 0010");
            Run.Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App");
            Run.Run("create", "7C48E5FD-7511-4B41-A383-7D950227615F", "PLC/App", "A");
            Run.Run("create", "7C48E5FD-7511-4B41-A383-7D950227615F", "PLC/App", "B");
            IObject a = SystemInstances.ObjectMgr.GetObjectToRead(Run.Find("PLC/App/A").ProjectHandle, Run.Find("PLC/App/A").ObjectGuid).Object;
            IObject b = SystemInstances.ObjectMgr.GetObjectToRead(Run.Find("PLC/App/B").ProjectHandle, Run.Find("PLC/App/B").ObjectGuid).Object;
            IHierarchicalProperties left = ((IVisualObject9)a).FrameInterfaceConfiguration, right = ((IVisualObject9)b).FrameInterfaceConfiguration;
            left.AddEntry(left.CreateEntry(NodeType.StandardPropertyNode, "Visible"), -1);
            right.AddEntry(right.CreateEntry(NodeType.StandardPropertyNode, "Enabled"), -1);

            var provider = new HierarchicalPropertiesDiffContentProvider();
            provider.Initialize(new HierarchicalPropertiesProviderFromObject());
            // Two standard properties with different names give top nodes that compare unequal.
            Assert.False(provider.GetTree(a, null).ChildNodes[0].EqualsFlat(provider.GetTree(b, null).ChildNodes[0]));
        }

        [Fact]
        public void TheInterfaceVariablesCategoryOffersTheVisualizationsInputsAndOutputs()
        {
            Run.Run("new-project", "P");
            Run.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "PLC", "4096", "1000 0010");
            Run.Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App");
            Run.Run("add-object", "0F0E35E5-58B9-4D14-BD89-8EFA76F5FEB4", "PLC/App", "Gauge");
            IMetaObjectStub gauge = Run.Find("PLC/App/Gauge");
            // Only VAR_INPUT and VAR_OUTPUT variables are expected as interface variables; the
            // plain VAR nTmp is not.
            VisualEditorDialogsTests.SetInterface(gauge, "VAR_INPUT rFill : REAL; END_VAR VAR_OUTPUT bAck : BOOL; END_VAR VAR nTmp : INT; END_VAR");
            // The class is found by name in the editor's assembly; its method is static, so Invoke
            // gets a null target.
            var categories = (_3S.ElreVia.InputAssistant.IInputAssistantCategory2[])typeof(HierarchicalPropertiesEditor).Assembly
                .GetType("PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor.CommonInputAssistantCategories")
                .GetMethod("GetInterfaceVariablesCategories").Invoke(null, new object[] { gauge.ProjectHandle, gauge.ObjectGuid });
            // There is one category, and its items are the input and then the output, in
            // declaration order.
            Assert.Equal(new[] { "rFill", "bAck" }, categories.Single().GetItems(false, gauge.ProjectHandle, gauge.ObjectGuid).Select(i => i.Name));
        }
    }
}
