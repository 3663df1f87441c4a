using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using Xunit;
using Run = HostRunner.Program;

namespace ElreVia.Tests
{
    /// <summary>070's open-dialog control on the dialogs of an application: a dialog's interface as its parameters, their values
    /// and the results that write its outputs back, kept per dialog while another is chosen.</summary>
    [Collection("Host")]
    public class InputOpenDialogControlTests
    {
        [Fact]
        public void TheControlShowsTheChosenDialogsParametersAndKeepsTheirValuesPerDialog()
        {
            Run.Run("new-project", "Dialogs");
            Run.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "PLC", "4096", "1000 0010");
            Run.Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App");
            foreach (string visu in new[] { "MainVisu", "Confirm", "Info" })
                Run.Run("add-object", "0F0E35E5-58B9-4D14-BD89-8EFA76F5FEB4", "PLC/App", visu);
            // The interface of Confirm, its own declaration.
            IMetaObjectStub confirm = Run.Find("PLC/App/Confirm");
            VisualEditorDialogsTests.SetInterface(confirm, "VAR_INPUT sTitle : STRING; END_VAR VAR_OUTPUT nChoice : INT; END_VAR");

            using (var control = new InputOpenDialogControl())
            {
                control.InitializeIntellisense(confirm.ProjectHandle, Run.Find("PLC/App/MainVisu").ObjectGuid, true);
                control.Dialog = "Confirm";
                var parameters = (TreeTableView)control.Controls.Find("_parameterTable", true).Single();
                var results = (TreeTableView)control.Controls.Find("_resultTable", true).Single();
                Assert.Equal(new[] { "sTitle STRING", "nChoice INT" }, Enumerable.Range(0, 2).Select(r => parameters.GetNodeAtRow(r))
                    .Select(r => parameters.GetModelNode(r).GetValue(0) + " " + parameters.GetModelNode(r).GetValue(1)));
                Assert.False(control.OutputParametersConfigured);

                // The user gives the title, the variable that takes the choice, and ticks the result OK.
                parameters.EditCell(parameters.GetNodeAtRow(0), 2, "'Delete all?'");
                parameters.EditCell(parameters.GetNodeAtRow(1), 2, "PLC_PRG.nChoice");
                results.EditCell(results.GetNodeAtRow(1), 0, true);
                Assert.True(control.OutputParametersConfigured);

                // Another dialog (with no interface) and back: Confirm's values come back.
                control.Dialog = "Info";
                Assert.Empty(control.Parameters.Keys);
                control.Dialog = "Confirm";
                Assert.Equal("'Delete all?'", control.Parameters["sTitle"]);
                Assert.Equal(new object[] { "OK" }, control.ResultValues.Keys.Cast<object>());

                // A name no dialog has leaves the choice as it is.
                control.Dialog = "Missing";
                Assert.Equal("Confirm", control.Dialog);
            }
        }
    }
}
