/*
 * Tests the visualization compare. Visu creates a visualization with one close-dialog hotkey per
 * result, saves it through the object manager and returns a fresh read of it. The first test uses
 * the hotkey diff provider directly to build the trees, compare nodes and insert the right side's
 * extra hotkey into the left. The second builds the full diff provider by reflection with two
 * compound editors and runs it through a generic diff viewer. It then accepts all differences and
 * checks the saved left object.
 */
using System;
using System.Linq;
using System.Reflection;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Host;
using _3S.ElreVia.ProjectCompare;
using _3S.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualEditor.Hotkeys;
using PELTELOR.ElreVia.VisualElem;
using Xunit;
using Run = HostRunner.Program;

namespace ElreVia.Tests
{
    /// <summary>069's compare of two visualizations, as the project compare hands it the two objects.</summary>
    [Collection("Host")]
    public class VisualDiffTests
    {
        /// <summary>A new visualization whose hotkeys close the dialog Confirm, one with each result.</summary>
        private static IObject Visu(string stName, params string[] results)
        {
            // Created under PLC/App, so the caller must have added the device and application
            // first.
            Run.Run("create", "7C48E5FD-7511-4B41-A383-7D950227615F", "PLC/App", stName);
            IMetaObjectStub stub = Run.Find("PLC/App/" + stName);
            IMetaObject mo = SystemInstances.ObjectMgr.GetObjectToModify(stub.ProjectHandle, stub.ObjectGuid);
            foreach (string stResult in results)
                ((HotkeysConfiguration)((IVisualObject4)mo.Object).Hotkeys).AddHotkey(new HotkeyInput(new ExecuteStandardAction(new InputCloseDialogAction("Confirm", stResult))));
            // Saved before reading back, so the returned object holds the new hotkeys.
            SystemInstances.ObjectMgr.SetObject(mo, true, null);
            return SystemInstances.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid).Object;
        }

        [Fact]
        public void TheHotkeysCompareShowsEachHotkeyWithItsActionAndTakesAHotkeyOnlyTheRightHas()
        {
            Run.Run("new-project", "P");
            Run.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "PLC", "4096", "1000 0010");
            Run.Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App");
            IObject left = Visu("Left", "OK"), right = Visu("Right", "OK", "CANCEL");
            var provider = new HotkeysDiffContentProvider();
            // Initialize refuses null before anything else is set up.
            Assert.Throws<ArgumentNullException>(() => provider.Initialize(null));
            provider.Initialize(new VisualObjectHotkeyConfigurationProvider());
            IDiffGenericNode leftTree = provider.GetTree(left, null), rightTree = provider.GetTree(right, null);
            // The left side has one hotkey (OK) and the right two (OK, CANCEL), so each tree has
            // one child per hotkey.
            Assert.Equal((1, 2), (leftTree.ChildNodes.Count, rightTree.ChildNodes.Count));
            // Hotkey 0 on both sides, its action (the dialog and the result) below it.
            Assert.True(leftTree.ChildNodes[0].EqualsFlat(rightTree.ChildNodes[0]));
            Assert.Equal("Close dialog", leftTree.ChildNodes[0].ChildNodes.Single().GetString());
            // A node present on both sides cannot be accepted alone, while a node only on the
            // right (left null) can.
            Assert.False(provider.CanAcceptSingle(new DiffGenericNodePair(leftTree.ChildNodes[0], rightTree.ChildNodes[0], null)));
            Assert.True(provider.CanAcceptSingle(new DiffGenericNodePair(null, rightTree.ChildNodes[1], null)));

            ((IDiffGenericListNode)leftTree).InsertAndDeleteFromList(left, new[] { (IDiffGenericListMemberNode)rightTree.ChildNodes[1] }, new IDiffGenericListMemberNode[0]);
            Assert.Equal(new[] { "OK", "CANCEL" }, ((IVisualObject4)left).Hotkeys.ConfiguredHotkeys
                .Select(h => ((InputCloseDialogAction)((ExecuteStandardAction)h.InputAction).InputAction).Result));
        }

        [Fact]
        public void TheCompareOfTwoVisualizationsTakesTheRightInterfaceLinesAndHotkeyIntoTheLeft()
        {
            Run.Run("new-project", "P");
            Run.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "PLC", "4096", "1000 0010");
            Run.Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App");
            IObject left = Visu("Left", "OK"), right = Visu("Right", "OK", "CANCEL");
            ((IVisualObject)left).Interface.Text = "VAR_INPUT\nbOn : BOOL;\nEND_VAR";
            ((IVisualObject)right).Interface.Text = "VAR_INPUT\nbOn : BOOL;\nnColor : INT;\nEND_VAR";
            IMetaObjectStub l = Run.Find("PLC/App/Left"), r = Run.Find("PLC/App/Right");
            var edLeft = new CompoundVisualEditor();
            edLeft.SetObject(l.ProjectHandle, l.ObjectGuid);
            var edRight = new CompoundVisualEditor();
            // Both editors are bound to their objects before the provider is made, because the
            // provider's constructor receives them.
            edRight.SetObject(r.ProjectHandle, r.ObjectGuid);
            // As the host's diff viewer factory makes it (nothing in the repository does).
            var provider = (IDiffGenericContentProvider)Activator.CreateInstance(typeof(CompoundVisualEditor).Assembly.GetType("PELTELOR.ElreVia.VisualEditor.VisualDiffContentProvider"),
                BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { l.ProjectHandle, l.ObjectGuid, r.ProjectHandle, r.ObjectGuid, edLeft, edRight, null }, null);
            // ParentViewer refuses null.
            Assert.Throws<ArgumentNullException>(() => provider.ParentViewer = null);
            var viewer = new DiffGenericViewer();
            // Initialize computes the difference pairs that the next line reads.
            viewer.Initialize(provider, false, false, false, "Left", "Right");
            // The interface's new line and the right's second hotkey, each on the right only.
            Assert.Equal(new[] { "nColor : INT;", "1: Close dialog" }, viewer.Differences.Where(p => p.Left == null && p.Parent.Left != null).Select(p => p.Right.GetString()));
            // Both additions are accepted and counted as 2; Finish(true) then writes the left
            // object, as the reread below shows.
            Assert.Equal(2, viewer.AcceptAll());
            viewer.Finish(true);
            IObject after = SystemInstances.ObjectMgr.GetObjectToRead(l.ProjectHandle, l.ObjectGuid).Object;
            Assert.Equal("VAR_INPUT\nbOn : BOOL;\nnColor : INT;\nEND_VAR", ((IVisualObject)after).Interface.Text);
            Assert.Equal(2, ((IVisualObject4)after).Hotkeys.ConfiguredHotkeys.Count);
        }
    }
}
