using System;
using System.Windows.Forms;
using _3S.ElreVia.Host;
using _3S.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.VisualElem;
using Xunit;
using Run = HostRunner.Program;

namespace ElreVia.Tests
{
    /// <summary>070's property-grid editors as the property view asks their factories for them and edits a cell.</summary>
    [Collection("Host")]
    public class VisualElemPropertyEditorTests
    {
        [Fact]
        public void TheConversionEditorEditsTheConversionOfAVariableAndDropsAnEmptyOne()
        {
            Run.Run("new-project", "Visu");
            var factory = new ConversionForVariableEditorFactory(0, Guid.Empty);
            Assert.IsAssignableFrom<IConversionForVariableEditorFactory>(factory);
            var editor = (ConversionForVariableEditorTreeTableViewEditor)factory.CreatePropertyViewEditor(Guid.Empty);
            var value = new VariableWithConversion { Variable = "PLC_PRG.rTemp", Conversion = "TempConv" };
            var cell = new PropertyViewNodeDescription { Value = value };
            bool complete = false;
            using (Control panel = editor.BeginEdit(cell, 1, '\0', ref complete))
            {
                var text = (ISingleLineIECTextEditor)panel.Controls[0];
                Assert.Equal("TempConv", text.Text);
                text.Text = "Scale10";
                Assert.Same(value, editor.AcceptEdit(cell, panel));
                Assert.Equal("Scale10", value.Conversion);
                text.Text = string.Empty;
                Assert.Equal("PLC_PRG.rTemp", editor.AcceptEdit(cell, panel));
            }
            // A plain variable (no conversion object) is left as it is.
            cell.Value = "PLC_PRG.rTemp";
            using (Control panel = editor.BeginEdit(cell, 1, '\0', ref complete))
                Assert.Null(editor.AcceptEdit(cell, panel));
        }
    }
}
