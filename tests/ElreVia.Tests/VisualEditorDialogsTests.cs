/*
 * Drives three visual-editor dialogs through their named child controls and asserts what each one
 * shows, stores or refuses. Each test builds only the project state it needs through the host
 * runner's verbs. The frame test adds three visualizations, gives two of them a declared interface
 * through SetInterface, and builds a frame element in the first, so the parameter dialog has real
 * inputs and in-outs to list. Being in the Host collection, these tests do not run in parallel
 * with the other classes of that collection.
 */
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualEditor;
using PELTELOR.ElreVia.VisualElem;
using Xunit;
using Run = HostRunner.Program;

namespace ElreVia.Tests
{
    /// <summary>The visual editor's (069) dialogs: the zoom factor, the frame parameters to update, and the user's options page.</summary>
    [Collection("Host")]
    public class VisualEditorDialogsTests
    {
        /// <summary>
        /// The factor and the percent box are two views of one value: 1.5 reads as 150, 250 typed
        /// reads back as 2.5, and 9 set directly comes back as 4.
        /// </summary>
        [Fact]
        public void TheZoomDialogShowsTheFactorInPercentWithinTheWheelsRange()
        {
            using (var dialog = new ZoomDialog { ZoomFactor = 1.5f })
            {
                // Find searches all descendants, and Single fails the test if the name is absent
                // or repeated, so a renamed control breaks the test here.
                var percent = (NumericUpDown)dialog.Controls.Find("_percent", true).Single();
                Assert.Equal(150m, percent.Value);
                percent.Value = 250;
                Assert.Equal(2.5f, dialog.ZoomFactor);
                dialog.ZoomFactor = 9f;
                Assert.Equal(4f, dialog.ZoomFactor);
            }
        }

        [Fact]
        public void TheFrameParametersAreTheInputsAndInOutsOfTheShownVisualizationAndAFrameWithNothingToPassHasNothingToDo()
        {
            // The frame element's signature is compiled first, since Init below takes it.
            var sign = GenericVisualElemTests.Compile("VisuElemFrameTest", "m_iX : INT;");
            // The three visualizations share one object type guid and are then looked up by path
            // as stubs.
            foreach (string visu in new[] { "MainVisu", "Detail", "Status" })
                Run.Run("add-object", "0F0E35E5-58B9-4D14-BD89-8EFA76F5FEB4", "PLC/App", visu);
            IMetaObjectStub main = Run.Find("PLC/App/MainVisu"), detail = Run.Find("PLC/App/Detail"), status = Run.Find("PLC/App/Status");
            // Detail declares one variable of each kind, and only the input and the in-out are
            // expected as rows, so the output and the local variable check that the dialog leaves
            // them out.
            SetInterface(detail, "VAR_INPUT sTitle : STRING; END_VAR VAR_OUTPUT nChoice : INT; END_VAR VAR_IN_OUT rLimit : REAL; END_VAR VAR nLocal : INT; END_VAR");
            // Status has only an output, so a frame has nothing to pass to it, which is what makes
            // the dialog below have nothing to do.
            SetInterface(status, "VAR_OUTPUT nState : INT; END_VAR");
            var frame = new GenericVisualElem();
            frame.Init(new GenericVisualElemTests.InitData { Signature = sign, Identifier = "Frame1", OwningObjectGuid = main.ObjectGuid });

            // False here is the flag that, when true, keeps the dialog shown with nothing to do,
            // as the two steps at the end show.
            using (var dialog = new UpdateFrameParametersDialog(detail.ProjectHandle, detail.ObjectGuid, false, main, frame))
            {
                var view = (TreeTableView)dialog.Controls.Find("_view", true).Single();
                // Rows are read in display order: row 0 is the visualization itself, then one row
                // per parameter. Columns 0 and 1 are joined and trimmed, so the first row, which
                // has no type, reads as its name alone.
                ITreeTableNode[] rows = Enumerable.Range(0, view.GetNodeCount(false)).Select(r => view.GetModelNode(view.GetNodeAtRow(r))).ToArray();
                Assert.Equal(new[] { "Detail", "sTitle STRING", "rLimit REAL" }, rows.Select(r => (r.GetValue(0) + " " + r.GetValue(1)).Trim()));
                // The frame holds no value for either, and has no node to keep one in.
                Assert.All(rows.Skip(1).Cast<UpdateFrameParametersNodeBase>(), p => Assert.Equal(UpdateFrameParametersColors.NothingConfiguredYet, p.BackColor));
                Assert.False(rows[1].IsEditable(2));
            }
            // A visualization the frame passes nothing to: nothing to do, unless the dialog is to be shown always.
            Assert.Throws<UpdateFrameParametersNothingToDoException>(() => new UpdateFrameParametersDialog(status.ProjectHandle, status.ObjectGuid, false, main, frame));
            // With the flag true, the Status dialog opens and lists only the visualization's own
            // row.
            using (var dialog = new UpdateFrameParametersDialog(status.ProjectHandle, status.ObjectGuid, true, main, frame))
                Assert.Equal(1, ((TreeTableView)dialog.Controls.Find("_view", true).Single()).GetNodeCount(false));
        }

        [Fact]
        public void TheUsersOptionsRefuseAGridSizeThatThePageMarksAsWrong()
        {
            // The options page is loaded against a freshly created project.
            Run.Run("new-project", "P");
            using (var page = new OptionControlUser())
            {
                var grid = (TextBox)page.Controls.Find("_tbGridSize", true).Single();
                // 1 sits right at the limit the message names, so it is refused although it is a
                // whole number.
                grid.Text = "1";
                string stMessage = null;
                Control failed = null;
                // Save reports the failure by returning false and filling both ref arguments: the
                // message, and the control it blames.
                Assert.False(page.Save(ref stMessage, ref failed));
                Assert.Equal(("The grid size must be a whole number greater than 1.", grid), (stMessage, failed));
                // A second page loads the stored settings, so the refused 1 must not have been
                // written.
                using (var again = new OptionControlUser())
                    Assert.NotEqual("1", again.Controls.Find("_tbGridSize", true).Single().Text);
            }
        }

        /// <summary>The visualization's interface: its own declaration, as the user edits it.</summary>
        internal static void SetInterface(IMetaObjectStub visu, string stDeclaration)
        {
            // The object is taken for modification, its interface text is replaced, and the result
            // is stored back with SetObject, in that order.
            IMetaObject mo = SystemInstances.ObjectMgr.GetObjectToModify(visu.ProjectHandle, visu.ObjectGuid);
            ((_3S.ElreVia.VisualObject.IVisualObject)mo.Object).Interface.Text = stDeclaration;
            SystemInstances.ObjectMgr.SetObject(mo, true, null);
        }
    }
}
