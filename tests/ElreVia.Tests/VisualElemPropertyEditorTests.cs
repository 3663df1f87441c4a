/*
 * Exercises property-grid editors the way the property view uses them. A factory makes the editor,
 * BeginEdit gives a panel for a cell, the test changes the panel's controls, and AcceptEdit
 * returns what goes back into the cell, or null when the cell is to stay as it was. Editors that
 * open the input assistant are driven through ChooseInDialog, which first arms the host runner's
 * dialog verb with the answer and then clicks the panel's button. The typing tests open and
 * activate a view, then clear the engine's frame in a finally block.
 */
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
        /// <summary>
        /// The conversion editor either edits the conversion object in place or drops it back to
        /// the bare variable.
        /// </summary>
        [Fact]
        public void TheConversionEditorEditsTheConversionOfAVariableAndDropsAnEmptyOne()
        {
            Run.Run("new-project", "Visu");
            // The factory is built with a zero handle and an empty guid and must still give the
            // interface the property view looks for.
            var factory = new ConversionForVariableEditorFactory(0, Guid.Empty);
            Assert.IsAssignableFrom<IConversionForVariableEditorFactory>(factory);
            var editor = (ConversionForVariableEditorTreeTableViewEditor)factory.CreatePropertyViewEditor(Guid.Empty);
            var value = new VariableWithConversion { Variable = "PLC_PRG.rTemp", Conversion = "TempConv" };
            var cell = new PropertyViewNodeDescription { Value = value };
            bool complete = false;
            using (Control panel = editor.BeginEdit(cell, 1, '\0', ref complete))
            {
                // The first panel control is the text editor holding the conversion.
                var text = (ISingleLineIECTextEditor)panel.Controls[0];
                Assert.Equal("TempConv", text.Text);
                text.Text = "Scale10";
                // With a conversion typed, AcceptEdit returns the same object, changed in place.
                Assert.Same(value, editor.AcceptEdit(cell, panel));
                Assert.Equal("Scale10", value.Conversion);
                text.Text = string.Empty;
                // With the text cleared, the result is the bare variable string, so the cell loses
                // its conversion object.
                Assert.Equal("PLC_PRG.rTemp", editor.AcceptEdit(cell, panel));
            }
            // A plain variable (no conversion object) is left as it is.
            cell.Value = "PLC_PRG.rTemp";
            // AcceptEdit gives null for a plain string, so the cell keeps its value.
            using (Control panel = editor.BeginEdit(cell, 1, '\0', ref complete))
                Assert.Null(editor.AcceptEdit(cell, panel));
        }
            /// <summary>
            /// A constant-with-expression cell: which editor the visual editor picks, and what its
            /// edit returns.
            /// </summary>
            [Fact]
        public void TheExpressionEditorOfAConstantIsChosenByTheVisualEditorAndEditsACopy()
        {
            Run.Run("new-project", "Visu");
            // The factory is made for the Expression kind, while the item below is tagged
            // Constant.
            var factory = new ConstantWithOptionalExpressionInputAssistantTextBoxEditorFactory(0, Guid.Empty, null, ConstantWithOptionalExpressionType.Expression);
            var extension = _3S.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance<PELTELOR.ElreVia.VisualEditor.PropertyView.PropertyViewExtension>(new Guid("C2168A4E-61BD-4806-BB97-F38D1B7AAE99"));
            // The visual editor's extension picks the constant's tree-table editor for an item
            // built on this factory and tagged Constant.
            Assert.True(extension.UseConstantTreeTableViewEditor(new PropertyViewItem { EditorFactory = factory, Tag = ConstantWithOptionalExpressionType.Constant }));
            var editor = (ConstantWithOptionalExpressionInputAssistantTextBoxTreeTableViewEditor)factory.CreatePropertyViewEditor(Guid.Empty);
            // The value comes from the factory, so it has the type the editor expects.
            var value = (ConstantWithOptionalExpression)factory.CreateConstantWithOptionalExpression();
            value.Constant = 5;
            value.Expression = "PLC_PRG.nSpeed";
            var cell = new PropertyViewNodeDescription { Value = value };
            bool complete = false;
            using (Control panel = editor.BeginEdit(cell, 1, '\0', ref complete))
            {
                var text = (ISingleLineIECTextEditor)panel.Controls[0];
                // The panel shows the expression and not the constant.
                Assert.Equal("PLC_PRG.nSpeed", text.Text);
                text.Text = "PLC_PRG.nMax";
                var edited = (ConstantWithOptionalExpression)editor.AcceptEdit(cell, panel);
                Assert.Equal("PLC_PRG.nMax", edited.Expression);
                // The host's editor is no text box of the constant's: the number stays.
                Assert.Equal(5, edited.Constant);
                // AcceptEdit hands back another object: the original value still holds the old
                // expression.
                Assert.Equal("PLC_PRG.nSpeed", value.Expression);
            }
            // A value that is no constant with an expression starts empty and comes back as it was.
            cell.Value = "PLC_PRG.nSpeed";
            using (Control panel = editor.BeginEdit(cell, 1, '\0', ref complete))
            {
                // A string value gives an empty text box, and AcceptEdit returns the original
                // string.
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
            // TypeNodes[1] is m_iMode, the second member declared, with m_sApplication at index 0.
            var mode = (BasicTypeNode)tree.TypeNodes[1];
            // The attribute marks this node as the one that the condition strings look up by name.
            mode.Attributes.AddAttribute("Mode", string.Empty);
            mode.Value = "2";
            // Each condition is evaluated against the same node and tree; the hide-all flag is
            // discarded here.
            Func<string, bool> visible = condition => new VisibilityConditionEvaluator(condition, mode, tree, false, 0, Guid.Empty).IsVisible(out bool _);
            // The fields are attribute name, type, value, then NOT. Mode holds 2, so NOT 2 hides
            // the property and NOT 3 shows it.
            Assert.False(visible("VALUEOFNODEWITHATTR,Mode,INT,2,NOT"));
            Assert.True(visible("VALUEOFNODEWITHATTR,Mode,INT,3,NOT"));
            // AGGREGATE,OR joins sub-conditions whose own fields are separated by |; of 1 and 2,
            // the 2 held matches.
            Assert.True(visible("AGGREGATE,OR,VALUEOFNODEWITHATTR|Mode|INT|1,VALUEOFNODEWITHATTR|Mode|INT|2"));
            // No NOT here, so 3 against the 2 held hides the property, and the TRUE after the
            // empty field also sets bHideAll.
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
            // TypeNodes[0] carries the attribute listing the names to hide, separated by |.
            ITypeNode node = element.DescriptionTree.TypeNodes[0];
            ((TypeNodeAttributes)node.Attributes).AddAttribute(RecursivelyHideByNameAttribute.Name, "m_iX|m_iMode");
            // The walk starts with nothing pushed; null arguments are enough for it here.
            var walk = new RecursivePropertyTreeGenerationInfo(null, null);
            // Pushed twice and popped once, the node is still in the walk, so its names stay
            // hidden.
            walk.PushIfNeeded(node);
            walk.PushIfNeeded(node);
            walk.PopIfNeeded(node);
            // The lookup ignores case, so M_IX matches m_iX, and bSubTree is false for it.
            Assert.True(walk.IsHidden("M_IX", out bool bSubTree));
            Assert.False(bSubTree);
            Assert.False(walk.IsHidden("m_sApplication", out bSubTree));
            // The second pop empties the walk: pushes and pops pair up for each node.
            walk.PopIfNeeded(node);
            Assert.True(walk.Empty);
        }
            [Fact]
        public void TheFontSizeEditorGivesASizeWithItsUnitAndAPlainSizeStaysText()
        {
            Run.Run("new-project", "Visu");
            // The factory gets the primary project's handle and the units to offer, pt and px.
            var factory = new FontSizeVariableTreeTableViewEditorFactory(_3S.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Handle, Guid.Empty, null, new[] { "pt", "px" });
            var editor = (FontSizeVariableTreeTableViewEditor)factory.CreatePropertyViewEditor(Guid.Empty);
            // The cell holds a size object: the expression 12 with the unit px.
            var cell = new PropertyViewNodeDescription { Value = new FontSizeObject("12", "px") };
            bool complete = false;
            using (Control panel = editor.BeginEdit(cell, 1, '\0', ref complete))
            {
                var text = (ISingleLineIECTextEditor)panel.Controls[0];
                // The unit combo box is the only combo box in the panel.
                var unit = panel.Controls.OfType<ComboBox>().Single();
                Assert.Equal("12", text.Text);
                Assert.Equal("px", unit.SelectedItem);
                text.Text = "14";
                unit.SelectedItem = "pt";
                // AcceptEdit returns a size object with the typed expression and the chosen unit.
                var size = (IFontSizeObject)editor.AcceptEdit(cell, panel);
                Assert.Equal("14", size.Expression);
                Assert.Equal("pt", size.Unit);
            }
            // The same editor on a size given as plain text (no unit): the text comes back, without the last cell's unit.
            cell.Value = "10";
            using (Control panel = editor.BeginEdit(cell, 1, '\0', ref complete))
            {
                // A plain-text size gets no unit box at all.
                Assert.Empty(panel.Controls.OfType<ComboBox>());
                Assert.Equal("10", editor.AcceptEdit(cell, panel));
            }
        }

        /// <summary>A project with a visualization below PLC/App; gives the visualization's guid.</summary>
        private static Guid VisuProject(params string[][] objects)
        {
            // Creates the project layout the assistant editors search: a device, the application
            // under it, and MainVisu under the application.
            Run.Run("new-project", "Visu");
            // The device is added by its type guid with - as its parent path; the two extra
            // arguments are passed as they stand.
            Run.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "PLC", "4096", "1000 0010");
            Run.Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "PLC", "App");
            Run.Run("add-object", "0F0E35E5-58B9-4D14-BD89-8EFA76F5FEB4", "PLC/App", "MainVisu");
            // Each extra verb is a string array holding the verb name and then its arguments; a
            // verb that fails fails the test.
            foreach (string[] verb in objects)
                Assert.True(Run.Run(verb[0], verb.Skip(1).ToArray()));
            return Run.Find("PLC/App/MainVisu").ObjectGuid;
        }

        /// <summary>Clicks the cell's "..." button while the input assistant's dialog is answered with the text.</summary>
        private static void ChooseInDialog(Func<IWin32Window, Control, Control> performButtonClick, Control button, string stText)
        {
            // The dialog verb is armed before the click, with an image path in the temp folder,
            // the textBoxExpression field set to the text, and OK as the button to press.
            Assert.True(Run.Run("dialog", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "assistant.png"), "textBoxExpression=" + stText, "OK"));
            // The click is what opens the dialog, so it must come after the verb is armed.
            performButtonClick(null, button);
        }

        [Fact]
        public void TheTextListEditorOffersTheListsThatAreNotHiddenAndTakesTheChosenEntry()
        {
            // Three text lists: Alarms with the one entry Err1 under the application, Texts at the
            // root, and Hidden under the application.
            Guid visu = VisuProject(new[] { "create", "5B4A3928-1706-4F5E-8D7C-6B5A49382716", "PLC/App", "Alarms" },
                new[] { "call", "/PLC/App/Alarms", "SetCell", "0", "0", "Err1" }, new[] { "create", "5B4A3928-1706-4F5E-8D7C-6B5A49382716", "-", "Texts" },
                new[] { "create", "5B4A3928-1706-4F5E-8D7C-6B5A49382716", "PLC/App", "Hidden" });
            var om = _3S.ElreVia.Core.SystemInstances.ObjectMgr;
            var hidden = om.GetObjectToModify(Run.Project, Run.Find("PLC/App/Hidden").ObjectGuid);
            // Hidden gets a build property whose compiler defines include HIDE, written with
            // spaces around it.
            hidden.AddProperty(new BuildProperty { CompilerDefines = "Debug, HIDE " });
            om.SetObject(hidden, true, null);
            Guid app = Run.Find("PLC/App").ObjectGuid;
            // With the last flag false, only Alarms and Texts come back, sorted here because their
            // order is not asserted; with the flag true, all three come back.
            Assert.Equal(new[] { "Alarms", "Texts" }, TextLibSearcher.GetAllTextLists(Run.Project, app, true, true, true, false).Select(s => s.Name).OrderBy(n => n));
            Assert.Equal(3, TextLibSearcher.GetAllTextLists(Run.Project, app, true, true, true, true).Count());
            // The editor is made for the visualization's guid.
            var editor = (InputAssistantTextList)new InputAssistantTextListEditorFactory().CreatePropertyViewEditor(visu);
            // The cell starts on an entry that Alarms does not hold, and the dialog's choice
            // replaces it.
            var cell = new PropertyViewNodeDescription { Value = "Alarms.Err2" };
            bool complete = false;
            using (Control panel = editor.BeginEdit(cell, 1, '\0', ref complete))
            {
                // panel.Controls[1] is the cell's button, and Controls[0] is its text.
                ChooseInDialog(editor.PerformButtonClick, panel.Controls[1], "Alarms.Err1");
                Assert.Equal("Alarms.Err1", editor.AcceptEdit(cell, panel));
            }
            // A value that is no text (no text list entry) is not edited.
            cell.Value = 5;
            // A number is no text, so AcceptEdit gives null.
            using (Control panel = editor.BeginEdit(cell, 1, '\0', ref complete))
                Assert.Null(editor.AcceptEdit(cell, panel));
            // Typing lists the entries of the lists that are not hidden; Enter takes the one selected.
            try
            {
                // A view is opened by its guid and made the frame's active view before anything is
                // typed.
                Assert.True(Run.Run("open-view", "458169A4-3ABD-4340-AB70-8B75496D76AA"));
                var frame = (Frame)_3S.ElreVia.Core.SystemInstances.Engine.Frame;
                frame.ActiveView = frame.OpenViews.First();
                cell.Value = "Texts.Start";
                using (Control panel = editor.BeginEdit(cell, 1, '\0', ref complete))
                {
                    // Each character, Enter included, goes through the editor's handler with the
                    // same search filter.
                    Action<string> type = keys => { foreach (char c in keys) editor.TextBoxCharacterHandler(c, new TextListSearchFilter(false, true, false, true)); };
                    // Typing Hid and Enter finds nothing to take, because Hidden's list is
                    // filtered out, so the text stays.
                    type("Hid\n");
                    Assert.Equal("Texts.Start", panel.Controls[0].Text);
                    // Al narrows the list to Alarms.Err1, its only entry, and Enter takes it.
                    type("Al\n");
                    Assert.Equal("Alarms.Err1", editor.AcceptEdit(cell, panel));
                }
                // An entry chosen is taken as well when the cell held no text before.
                cell.Value = null;
                using (Control panel = editor.BeginEdit(cell, 1, '\0', ref complete))
                {
                    foreach (char c in "Al\n") editor.TextBoxCharacterHandler(c, new TextListSearchFilter(false, true, false, true));
                    Assert.Equal("Alarms.Err1", editor.AcceptEdit(cell, panel));
                }
            }
            finally
            {
                // The frame is cleared even if an assert fails, so the open view does not carry
                // into later tests of the Host collection.
                _3S.ElreVia.Core.SystemInstances.Engine.Frame = null;
            }
        }

        [Fact]
        public void TheImagePoolEditorsTakeAnImageFromTheDialogAndFromTheIntelliSenseList()
        {
            // Images under the application holds Logo and Arrow; GlobalImages at the root holds
            // Stop.
            Guid visu = VisuProject(new[] { "create", "3A9C0E51-7B24-4F86-9D13-58E2C6B7A041", "PLC/App", "Images" },
                new[] { "call", "/PLC/App/Images", "AddImage", "Logo", "logo.png" }, new[] { "call", "/PLC/App/Images", "AddImage", "Arrow", "arrow.svg" },
                new[] { "create", "3A9C0E51-7B24-4F86-9D13-58E2C6B7A041", "-", "GlobalImages" }, new[] { "call", "/GlobalImages", "AddImage", "Stop", "stop.png" });
            var editor = new InputAssistantImageConstantOrVariableTreeTableViewEditor();
            // Initialize binds the editor to the project and the visualization, from which the
            // nearest pool is judged.
            editor.Initialize(Run.Project, visu);
            var cell = new PropertyViewNodeDescription { Value = "Logo" };
            bool complete = false;
            using (Control panel = editor.BeginEdit(cell, 1, '\0', ref complete))
            {
                // An image of the nearest pool is chosen without its pool's name, as a constant.
                ChooseInDialog(editor.PerformButtonClick, panel.Controls[1], "Images.Arrow");
                // The result is an ST string literal holding only the image name.
                Assert.Equal("'Arrow'", editor.AcceptEdit(cell, panel));
            }
            // With a number in the cell, the button is clicked without arming the dialog verb
            // again, and AcceptEdit gives null.
            cell.Value = 5;
            using (Control panel = editor.BeginEdit(cell, 1, '\0', ref complete))
            {
                editor.PerformButtonClick(null, panel.Controls[1]);
                Assert.Null(editor.AcceptEdit(cell, panel));
            }
            // The editor other controls hand their text box: typing lists the images, Enter takes the one selected.
            try
            {
                Assert.True(Run.Run("open-view", "458169A4-3ABD-4340-AB70-8B75496D76AA"));
                var frame = (Frame)_3S.ElreVia.Core.SystemInstances.Engine.Frame;
                frame.ActiveView = frame.OpenViews.First();
                var assistant = new InputAssistantImagePoolEditor();
                assistant.Initialize(Run.Project, visu);
                var box = new TextBox();
                // The assistant works on the text box it is handed and writes the chosen image
                // into it.
                assistant.SetWorkingTextBox(box);
                foreach (char c in "Glob\n")
                    assistant.TextBoxCharacterHandler(c);
                // The root pool's image is taken with its pool's name, unlike Arrow above.
                Assert.Equal("GlobalImages.Stop", box.Text);
            }
            finally
            {
                _3S.ElreVia.Core.SystemInstances.Engine.Frame = null;
            }
        }

        [Fact]
        public void TheActiveXEditorTakesTheControlChosen()
        {
            Guid visu = VisuProject();
            var editor = (InputAssistantActiveXTreeTableViewEditor)new InputAssistantActiveXEditorFactory(Run.Project, visu).CreatePropertyViewEditor(visu);
            var cell = new PropertyViewNodeDescription { Value = "MSCAL.Calendar.7" };
            bool complete = false;
            using (Control panel = editor.BeginEdit(cell, 1, '\0', ref complete))
            {
                // The panel opens on the cell's text as it stands.
                Assert.Equal("MSCAL.Calendar.7", ((ISingleLineIECTextEditor)panel.Controls[0]).Text);
                ChooseInDialog(editor.PerformButtonClick, panel.Controls[1], "Shell.Explorer.2");
                // The chosen name replaces the old one as a plain string.
                Assert.Equal("Shell.Explorer.2", editor.AcceptEdit(cell, panel));
            }
        }

        [Fact]
        public void TheTraceEditorTakesTheTraceChosenByNameAndGuid()
        {
            Guid visu = VisuProject(new[] { "create", "8C2D4E6F-1A3B-4C5D-9E7F-2B4D6F8A0C13", "PLC/App", "Trace1" });
            var trace1 = Run.Find("PLC/App/Trace1").ObjectGuid;
            // The input assistant's category, made by its guid, lists the single trace as its name
            // and guid joined by |, with the guid in D format.
            var choice = _3S.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance<_3S.ElreVia.InputAssistant.IInputAssistantCategory>(new Guid("4E1F7A92-3C5B-4D08-A6E2-9B7C1D3F5E24"))
                .GetItems(false, Run.Project, visu).Single().QualifiedName;
            Assert.Equal("Trace1|" + trace1.ToString("D"), choice);
            var editor = (InputAssistantTraceTreeTableViewEditor)new InputAssistantTraceEditorFactory(Run.Project, visu).CreatePropertyViewEditor(visu);
            // The NameGuidObject is edited in place, so the same instance comes back.
            var value = new NameGuidObject("Old", Guid.Empty);
            var cell = new PropertyViewNodeDescription { Value = value };
            bool complete = false;
            using (Control panel = editor.BeginEdit(cell, 1, '\0', ref complete))
            {
                ChooseInDialog(editor.PerformButtonClick, panel.Controls[1], choice);
                Assert.Same(value, editor.AcceptEdit(cell, panel));
                Assert.Equal("Trace1", value.Name);
                Assert.Equal(trace1, value.Guid);
                // A guid that is none keeps the name and no trace.
                ChooseInDialog(editor.PerformButtonClick, panel.Controls[1], "Trace2|none");
                Assert.Equal("Trace2", value.Name);
                Assert.Equal(Guid.Empty, value.Guid);
            }
        }

        [Fact]
        public void TheDateTimeEditorCompletesTheFormatCodesAndTakesTheFormatChosen()
        {
            Guid visu = VisuProject();
            var editor = (InputAssistantTextBoxTreeTableViewEditor)new InputAssistantTextBoxDateTimeCategoryEditorFactory(Run.Project, visu).CreatePropertyViewEditor(visu);
            var cell = new PropertyViewNodeDescription { Value = "HH:mm" };
            bool complete = false;
            using (Control panel = editor.BeginEdit(cell, 1, '\0', ref complete))
            {
                var text = (SingleLineIECTextEditor)panel.Controls[0];
                // The text editor's IntelliSense callback with empty text gives the format codes
                // and no keywords; the other outputs are discarded.
                text.IntelliSenseItemsCallback(string.Empty, out _, out string[] texts, out _, out bool keywords);
                Assert.Contains("yyyy", texts);
                Assert.Contains("HH", texts);
                Assert.False(keywords);
                // The cell's "..." button opens the input assistant on the date and time category.
                ChooseInDialog(editor.PerformButtonClick, panel.Controls.OfType<Button>().Single(), "yyyy-MM-dd");
                Assert.Equal("yyyy-MM-dd", editor.AcceptEdit(cell, panel));
            }
        }

        [Fact]
        public void TheTextListLocalizationGivesTheDescriptionOfItsEntryAndTheNodesName()
        {
            ISignature sign = GenericVisualElemTests.Compile("VisuElemLamp", "m_sApplication : STRING; m_iMode : INT;");
            // Alarms is made at the root; cell 0,0 holds the id Err1 and cell 0,1 holds the text
            // expected as the description.
            Run.Run("create", "5B4A3928-1706-4F5E-8D7C-6B5A49382716", "-", "Alarms");
            Run.Run("call", "/Alarms", "SetCell", "0", "0", "Err1");
            Run.Run("call", "/Alarms", "SetCell", "0", "1", "Motor fault");
            var element = new GenericVisualElem();
            element.Init(new GenericVisualElemTests.InitData { Signature = sign, Identifier = "Lamp1", OwningObjectGuid = Guid.NewGuid() });
            var mode = (TypeNode)element.DescriptionTree.TypeNodes[1];
            var localization = new LocalizedPropertiesTextList();
            // The attribute names a list and an id joined by a dot.
            mode.Attributes.AddAttribute("DescriptionTextId", "Alarms.Err1");
            Assert.Equal("Motor fault", localization.GetDescription(mode));
            Assert.Equal("m_iMode", localization.GetName(mode));
            // Setting the attribute again points it at an id that the list does not hold, and the
            // description comes back as an empty string, not null.
            mode.Attributes.AddAttribute("DescriptionTextId", "Alarms.Err9");
            Assert.Equal(string.Empty, localization.GetDescription(mode));
        }
    }
}
