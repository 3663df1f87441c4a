using System;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Host;
using _3S.ElreVia.IECTextEditor;
using _3S.ElreVia.VisualElem;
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
            [Fact]
        public void TheExpressionEditorOfAConstantIsChosenByTheVisualEditorAndEditsACopy()
        {
            Run.Run("new-project", "Visu");
            var factory = new ConstantWithOptionalExpressionInputAssistantTextBoxEditorFactory(0, Guid.Empty, null, ConstantWithOptionalExpressionType.Expression);
            var extension = _3S.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance<PELTELOR.ElreVia.VisualEditor.PropertyView.PropertyViewExtension>(new Guid("C2168A4E-61BD-4806-BB97-F38D1B7AAE99"));
            Assert.True(extension.UseConstantTreeTableViewEditor(new PropertyViewItem { EditorFactory = factory, Tag = ConstantWithOptionalExpressionType.Constant }));
            var editor = (ConstantWithOptionalExpressionInputAssistantTextBoxTreeTableViewEditor)factory.CreatePropertyViewEditor(Guid.Empty);
            var value = (ConstantWithOptionalExpression)factory.CreateConstantWithOptionalExpression();
            value.Constant = "5";
            value.Expression = "PLC_PRG.nSpeed";
            var cell = new PropertyViewNodeDescription { Value = value };
            bool complete = false;
            using (Control panel = editor.BeginEdit(cell, 1, '\0', ref complete))
            {
                var text = (ISingleLineIECTextEditor)panel.Controls[0];
                Assert.Equal("PLC_PRG.nSpeed", text.Text);
                text.Text = "PLC_PRG.nMax";
                var edited = (ConstantWithOptionalExpression)editor.AcceptEdit(cell, panel);
                Assert.Equal("PLC_PRG.nMax", edited.Expression);
                Assert.Equal("PLC_PRG.nSpeed", value.Expression);
            }
            // A value that is no constant with an expression starts empty and comes back as it was.
            cell.Value = "PLC_PRG.nSpeed";
            using (Control panel = editor.BeginEdit(cell, 1, '\0', ref complete))
            {
                Assert.Equal(string.Empty, ((ISingleLineIECTextEditor)panel.Controls[0]).Text);
                Assert.Equal("PLC_PRG.nSpeed", editor.AcceptEdit(cell, panel));
            }
        }
            [Fact]
        public void TheVisibilityOfAPropertyFollowsTheValueOfTheNodeWithTheAttribute()
        {
            Run.Run("new-project", "Visu");
            ISignature sign = GenericVisualElemTests.Compile("VisuElemLamp", "m_sApplication : STRING; m_iMode : INT;");
            var element = new GenericVisualElem();
            element.Init(new GenericVisualElemTests.InitData { Signature = sign, Identifier = "Lamp1", OwningObjectGuid = Guid.NewGuid() });
            ITypeNodeTree tree = element.DescriptionTree;
            var mode = (BasicTypeNode)tree.TypeNodes[1];
            mode.Attributes.AddAttribute("Mode", string.Empty);
            mode.Value = "2";
            Func<string, bool> visible = condition => new VisibilityConditionEvaluator(condition, mode, tree, false, 0, Guid.Empty).IsVisible(out bool _);
            Assert.False(visible("VALUEOFNODEWITHATTR,Mode,INT,2,NOT"));
            Assert.True(visible("VALUEOFNODEWITHATTR,Mode,INT,3,NOT"));
            Assert.True(visible("AGGREGATE,OR,VALUEOFNODEWITHATTR|Mode|INT|1,VALUEOFNODEWITHATTR|Mode|INT|2"));
            Assert.False(new VisibilityConditionEvaluator("VALUEOFNODEWITHATTR,Mode,INT,3,,TRUE", mode, tree, false, 0, Guid.Empty).IsVisible(out bool bHideAll));
            Assert.True(bHideAll);
            // A style rule with a version that is none is reported, and the property stays visible.
            Assert.True(visible("NOTWITHSTYLE,Flat>=x.5"));
        }
            [Fact]
        public void AMemberThatHidesNamesByItsAttributeHidesThemUntilTheWalkLeavesIt()
        {
            Run.Run("new-project", "Visu");
            ISignature sign = GenericVisualElemTests.Compile("VisuElemLamp", "m_sApplication : STRING; m_iMode : INT; m_iX : INT;");
            var element = new GenericVisualElem();
            element.Init(new GenericVisualElemTests.InitData { Signature = sign, Identifier = "Lamp1", OwningObjectGuid = Guid.NewGuid() });
            ITypeNode node = element.DescriptionTree.TypeNodes[0];
            ((TypeNodeAttributes)node.Attributes).AddAttribute(RecursivelyHideByNameAttribute.Name, "m_iX|m_iMode");
            var walk = new RecursivePropertyTreeGenerationInfo(null, null);
            walk.PushIfNeeded(node);
            walk.PushIfNeeded(node);
            walk.PopIfNeeded(node);
            Assert.True(walk.IsHidden("M_IX", out bool bSubTree));
            Assert.False(bSubTree);
            Assert.False(walk.IsHidden("m_sApplication", out bSubTree));
            walk.PopIfNeeded(node);
            Assert.True(walk.Empty);
        }
            [Fact]
        public void TheFontSizeEditorGivesASizeWithItsUnitAndAPlainSizeStaysText()
        {
            Run.Run("new-project", "Visu");
            var factory = new FontSizeVariableTreeTableViewEditorFactory(_3S.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Handle, Guid.Empty, null, new[] { "pt", "px" });
            var editor = (FontSizeVariableTreeTableViewEditor)factory.CreatePropertyViewEditor(Guid.Empty);
            var cell = new PropertyViewNodeDescription { Value = new FontSizeObject("12", "px") };
            bool complete = false;
            using (Control panel = editor.BeginEdit(cell, 1, '\0', ref complete))
            {
                var text = (ISingleLineIECTextEditor)panel.Controls[0];
                var unit = panel.Controls.OfType<ComboBox>().Single();
                Assert.Equal("12", text.Text);
                Assert.Equal("px", unit.SelectedItem);
                text.Text = "14";
                unit.SelectedItem = "pt";
                var size = (IFontSizeObject)editor.AcceptEdit(cell, panel);
                Assert.Equal("14", size.Expression);
                Assert.Equal("pt", size.Unit);
            }
            // The same editor on a size given as plain text (no unit): the text comes back, without the last cell's unit.
            cell.Value = "10";
            using (Control panel = editor.BeginEdit(cell, 1, '\0', ref complete))
            {
                Assert.Empty(panel.Controls.OfType<ComboBox>());
                Assert.Equal("10", editor.AcceptEdit(cell, panel));
            }
        }
    }
}
