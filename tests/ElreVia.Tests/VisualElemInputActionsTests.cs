using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.LibManObject;
using _3S.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElem.Input;
using Xunit;
using Run = HostRunner.Program;

namespace ElreVia.Tests
{
    /// <summary>070's input actions as an element's input configuration holds them: made by their factories, configured in
    /// their controls, attached to an event, their code generated.</summary>
    [Collection("Host")]
    public class VisualElemInputActionsTests
    {
        /// <summary>A lamp element in a visualization (MainVisu) of a new project's application, which has a library manager.</summary>
        private static GenericVisualElem LampInVisu(out IMetaObjectStub visu)
        {
            // The lamp's signature is compiled before Init, which takes it.
            ISignature sign = GenericVisualElemTests.Compile("VisuElemLamp", "m_sApplication : STRING; m_iX : INT;");
            // Sets the compiler version for the code the actions generate. One test lowers it
            // afterwards to get a different generated shape.
            Run.Run("set-compiler-version", "3.5.17.0");
            // The object named Libraries is the library manager whose library list the user
            // management action extends.
            Run.Run("create", "9F8E7D6C-5B4A-4093-C2B1-A09E8D7C6B5A", "PLC/App", "Libraries");
            Run.Run("add-object", "0F0E35E5-58B9-4D14-BD89-8EFA76F5FEB4", "PLC/App", "MainVisu");
            visu = Run.Find("PLC/App/MainVisu");
            var element = new GenericVisualElem();
            element.Init(new GenericVisualElemTests.InitData { Signature = sign, Identifier = "Lamp1", OwningObjectGuid = visu.ObjectGuid });
            return element;
        }

        /// <summary>As the input configuration's editor hands the element an event's actions (its property's value).</summary>
        private static void SetActions(GenericVisualElem element, string stEvent, params IInputAction[] actions)
        {
            // InputEditorData is not public, so it is found by its full name and made through its
            // non-public constructor with the event name and the action array. If that name or the
            // constructor's parameters change, every test using SetActions fails here.
            object data = Activator.CreateInstance(typeof(GenericVisualElem).Assembly.GetType("PELTELOR.ElreVia.VisualElem.InputEditorData"),
                BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { stEvent, actions }, null);
            // The node's item carries the same data object that is then passed as the value.
            var node = new _3S.ElreVia.Host.PropertyViewNode { Item = new _3S.ElreVia.Host.PropertyViewItem { DataObject = data } };
            element.SetPropertyValue(node, data);
        }

        /// <summary>
        /// Reads the manager and lists its library names in the order GetAllLibraries gives them;
        /// the test compares that order exactly.
        /// </summary>
        private static string[] Libraries(IMetaObjectStub manager) =>
            ((ILibManObject)SystemInstances.ObjectMgr.GetObjectToRead(manager.ProjectHandle, manager.ObjectGuid).Object).GetAllLibraries(false).Select(l => l.Name).ToArray();

        /// <summary>
        /// User management: availability, library side effects of Save, the event's generated code
        /// and the declared variable.
        /// </summary>
        [Fact]
        public void AUserManagementActionAddsItsLibrariesOpensItsDialogAndIsOfferedOnlyWithAVisualizationManager()
        {
            GenericVisualElem lamp = LampInVisu(out IMetaObjectStub visu);
            // IsAvailable is checked before any action is made, while the application still has no
            // visualization manager.
            var factory = new VisuUserMgmtInputActionFactory();
            // No visualization manager in the application: no user management to offer the action for.
            Assert.False(factory.IsAvailable(lamp, "OnMouseClick"));

            // One control serves both actions: each Save reads whatever dialog type the control
            // holds at that moment.
            var control = (VisuUserMgmtInputActionControl)factory.CreateControl();
            var configure = (VisuUserMgmtInputAction)factory.CreateInputAction();
            // Only configure is loaded into the control; logout is saved from it without a Load of
            // its own.
            configure.Load(control, lamp);
            control.TypeOf = VisuUserMgmtDialogType.OpenUserConfiguration;
            configure.Save(control);
            var logout = (VisuUserMgmtInputAction)factory.CreateInputAction();
            control.TypeOf = VisuUserMgmtDialogType.Logout;
            logout.Save(control);
            // Saving the actions is what puts both libraries into the manager found under
            // PLC/App/Libraries, in this order.
            Assert.Equal(new[] { "#VisuDialogs", "#VisuUserManagement" }, Libraries(Run.Find("PLC/App/Libraries")));

            SetActions(lamp, "OnMouseClick", configure, logout);
            // Both actions sit on the one event, so InputEvents has exactly one entry.
            IInputEvent onClick = lamp.InputConfiguration.InputEvents.Single();
            Assert.Equal("OnMouseClick", onClick.EventName);
            // Null generation data is enough for these two actions' code.
            string[] code = onClick.Actions.Cast<VisuUserMgmtInputAction>().Select(a => a.GenerateSTCode(null)).ToArray();
            // OpenUserConfiguration becomes a call to the change-config dialog with 0, and Logout
            // becomes a logout call.
            Assert.Contains("__VisuShowChangeConfigDialog(pClientData, 0);", code[0]);
            Assert.Contains("VisuElems.Visu_FctLogoutUser(pClientData);", code[1]);
            // The single variable the action declares is a pointer to the generated type named
            // after MainVisu.
            Assert.Equal("POINTER TO MainVisu__vis", configure.GetVariablesToDeclare(visu.ProjectHandle, visu.ObjectGuid, lamp).Single().Type);
        }
        [Fact]
        public void AFileTransferActionGeneratesItsRequestAndRefusesASecondTransferOrNoFileName()
        {
            GenericVisualElem lamp = LampInVisu(out IMetaObjectStub visu);
            // The action and its control are made directly, without a factory.
            var transfer = new FileTransferInputAction();
            var control = new FileTransferInputActionControl();
            transfer.Load(control, lamp);
            ((ComboBox)control.Controls["_cbDirection"]).SelectedIndex = 1;
            // The file name is given as an ST string literal with its quotes, and it appears in
            // the generated ADR(...) as typed.
            control.Controls["_tbPlcObjectName"].Text = "'log.csv'";
            control.Controls["_tbTransferActiveVar"].Text = "PLC_PRG.bActive";
            // Save reads the direction box (index 1 generates VISU_TO_PLC below), the quoted file
            // name and the flag variable.
            transfer.Save(control);

            // This data carries FB variables instead of plain ones: the third argument is null and
            // the fourth holds what GetFbVariablesToDeclare gives.
            var data = new _3S.ElreVia.Host.InputCodeGenerationData(lamp, 4096, null, transfer.GetFbVariablesToDeclare(visu.ProjectHandle, visu.ObjectGuid, lamp));
            Assert.Contains("pClientData^.FileTransferManager.RequestTransfer2(VisuElems.VisuEnumFileTransferDirection.VISU_TO_PLC, ADR({p 4096}'log.csv'), 0, '', ADR({p 4097}PLC_PRG.bActive), VisuElems.NULL, VisuElems.NULL, __SYSTEM.TYPE_CLASS.TYPE_NONE, FALSE, {p 4100}0);",
                transfer.GenerateSTCode(data));

            // Two transfers on the element's event: the second is an error; one alone without a file name is one too.
            SetActions(lamp, "OnMouseClick", transfer, new FileTransferInputAction());
            IInputEvent onClick = lamp.InputConfiguration.InputEvents.Single();
            // CheckConsistency takes the event, the action's index in it (0), and the same 4096;
            // the first transfer itself reports the second one.
            Assert.Equal("More than one file transfer is configured.", transfer.CheckConsistency(onClick, 0, 4096, false).Message);
            // Replacing the event's actions with one new transfer leaves a single action that has
            // no file name.
            SetActions(lamp, "OnMouseClick", new FileTransferInputAction());
            onClick = lamp.InputConfiguration.InputEvents.Single();
            // The action is checked as the event holds it, at index 0.
            Assert.Equal("No File name is configured.", ((FileTransferInputAction)onClick.Actions.Single()).CheckConsistency(onClick, 0, 4096, false).Message);
        }

        /// <summary>
        /// The property-grid cell path: the factory's editor hands out the action's control, takes
        /// the edit back, and the renderer draws the result.
        /// </summary>
        [Fact]
        public void TheInputConfigurationCellEditsAnActionInItsFactorysControlAndShowsIt()
        {
            GenericVisualElem lamp = LampInVisu(out IMetaObjectStub visu);
            // Confirm is added so that the close action has a visualization to name.
            Run.Run("add-object", "0F0E35E5-58B9-4D14-BD89-8EFA76F5FEB4", "PLC/App", "Confirm");
            var close = new InputCloseDialogActionFactory().CreateInputAction();
            // The cell's value wraps the action with the lamp and the project handle; the last two
            // numbers are passed as they stand.
            var cell = new _3S.ElreVia.Host.PropertyViewNodeDescription { Value = new InputActionData(close, lamp, visu.ProjectHandle, 0, 0) };
            // The editor factory is asked with an empty guid; the cast fails if it hands back
            // another editor type.
            var editor = (GenericInputActionTreeTableViewEditor)new GenericInputActionEditorFactory().CreatePropertyViewEditor(Guid.Empty);
            bool bComplete = false;
            // BeginEdit gives the factory's own control for the action, here the close dialog
            // control with its two combo boxes.
            Control control = editor.BeginEdit(cell, 1, '\0', ref bComplete);
            ((ComboBox)control.Controls["_cbDialog"]).Text = "Confirm";
            ((ComboBox)control.Controls["_cbResult"]).SelectedItem = "Cancel";
            // AcceptEdit returns the same InputActionData, edited in place and not replaced.
            Assert.Same(cell.Value, editor.AcceptEdit(cell, control));
            var renderer = (GenericInputActionTreeTableViewRenderer)new GenericInputActionRendererFactory().CreatePropertyViewRenderer(Guid.Empty);
            // The renderer shows the same text that the action's ToString gives in the close
            // dialog test below.
            Assert.Equal("Close Dialog : Confirm, Result : Cancel", renderer.GetStringRepresentation(cell, 1));
            // A cell with no action is drawn empty; it measures as the room of its icon and has no text.
            var empty = new _3S.ElreVia.Host.PropertyViewNodeDescription { Value = null };
            using (var bitmap = new System.Drawing.Bitmap(1, 1))
            using (var g = System.Drawing.Graphics.FromImage(bitmap))
                Assert.Equal(SystemInformation.SmallIconSize.Width + 4, renderer.GetPreferredWidth(empty, 1, g));
            Assert.Null(renderer.GetStringRepresentation(empty, 1));
            // An action that no factory makes has no editor.
            cell.Value = new InputActionData(new ExecuteCommandInputAction(), lamp, visu.ProjectHandle, 0, 1);
            Assert.Null(editor.BeginEdit(cell, 1, '\0', ref bComplete));
        }

        /// <summary>
        /// Compares two visualizations whose lamp actions differ only in the result, through the
        /// project compare's snippet tree.
        /// </summary>
        [Fact]
        public void TheProjectCompareGivesAnElementsActionAsATreeWhoseChangedResultDoesNotMatch()
        {
            // Compiled once and shared by both lamps that the local function builds.
            ISignature sign = GenericVisualElemTests.Compile("VisuElemLamp", "m_sApplication : STRING; m_iX : INT;");
            var factory = new InputCloseDialogActionFactory();
            // Two visualizations, each with one lamp whose click closes Confirm: OK on the left, CANCEL on the right.
            IObject Visu(string stName, string stResult)
            {
                // Created with another object type guid than add-object in LampInVisu; the object
                // is cast to VisualObject below.
                Run.Run("create", "7C48E5FD-7511-4B41-A383-7D950227615F", "PLC/App", stName);
                IMetaObjectStub stub = Run.Find("PLC/App/" + stName);
                var lamp = new GenericVisualElem();
                lamp.Init(new GenericVisualElemTests.InitData { Signature = sign, Identifier = "Lamp1", OwningObjectGuid = stub.ObjectGuid });
                var close = (InputCloseDialogAction)factory.CreateInputAction();
                close.Dialog = "Confirm";
                close.Result = stResult;
                // The action is attached before the lamp is put into the element list and stored.
                SetActions(lamp, "OnMouseClick", close);
                // The element list is set in a modify-then-SetObject round, and the object is read
                // back so the tree is built from the stored state.
                IMetaObject mo = SystemInstances.ObjectMgr.GetObjectToModify(stub.ProjectHandle, stub.ObjectGuid);
                ((PELTELOR.ElreVia.VisualObject.VisualObject)mo.Object).VisualElemList = new VisualObjectTests.ElementList { lamp };
                SystemInstances.ObjectMgr.SetObject(mo, true, null);
                return SystemInstances.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid).Object;
            }
            IObject left = Visu("Left", "OK"), right = Visu("Right", "CANCEL");
            // The snippet provider is created by its component guid and cast to the generic
            // provider interface.
            var provider = (_3S.ElreVia.ProjectCompare.IDiffGenericSnippetProvider)_3S.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance(new Guid("E3C699C5-8DA2-41D9-9E75-37D3EFB9B755"));
            // The context's arguments are passed as they stand; the same context serves both
            // sides.
            var ctx = new _3S.ElreVia.Host.InputActionFromVisualElemDiffSnippetContext(0, 0, 0, -1, "");
            // Each tree has a single child: the lamp's only action.
            var l = provider.GetTree(left, ctx).ChildNodes.Single();
            var r = provider.GetTree(right, ctx).ChildNodes.Single();
            // The action, then its categories Dialog and Result, each with its value.
            Assert.Equal(("Close dialog", "Dialog", "Confirm", "Result", "OK"), (l.GetString(), l.ChildNodes[0].GetString(), l.ChildNodes[0].ChildNodes[0].GetString(),
                l.ChildNodes[1].GetString(), l.ChildNodes[1].ChildNodes[0].GetString()));
            // EqualsFlat compares a node without its children: the action node and the Dialog
            // value match across sides, but the Result value (OK against CANCEL) does not.
            Assert.Equal((true, true, false), (l.EqualsFlat(r), l.ChildNodes[0].ChildNodes[0].EqualsFlat(r.ChildNodes[0].ChildNodes[0]),
                l.ChildNodes[1].ChildNodes[0].EqualsFlat(r.ChildNodes[1].ChildNodes[0])));
            // A null context is refused with ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => provider.GetTree(left, null));
        }

        [Fact]
        public void TheProjectCompareGivesAHotkeysStandardActionAsATreeAndNoneForAnotherHotkey()
        {
            // The signature is compiled but not kept, and no element is built in this test.
            GenericVisualElemTests.Compile("VisuElemLamp", "m_sApplication : STRING; m_iX : INT;");
            var factory = new InputCloseDialogActionFactory();
            // Two visualizations whose hotkey 0 closes Confirm (OK on the left, CANCEL on the right); hotkey 1 runs no standard action.
            IObject Visu(string stName, string stResult)
            {
                Run.Run("create", "7C48E5FD-7511-4B41-A383-7D950227615F", "PLC/App", stName);
                IMetaObjectStub stub = Run.Find("PLC/App/" + stName);
                var close = (InputCloseDialogAction)factory.CreateInputAction();
                close.Dialog = "Confirm";
                close.Result = stResult;
                IMetaObject mo = SystemInstances.ObjectMgr.GetObjectToModify(stub.ProjectHandle, stub.ObjectGuid);
                // The hotkeys are read through IVisualObject4 and cast to the concrete
                // configuration so that hotkeys can be added.
                var hotkeys = (_3S.ElreVia.Host.HotkeysConfiguration)((_3S.ElreVia.VisualObject.IVisualObject4)mo.Object).Hotkeys;
                // Hotkey 0 wraps the close action as a standard action; hotkey 1 is made from a
                // plain string.
                hotkeys.AddHotkey(new _3S.ElreVia.Host.HotkeyInput(new _3S.ElreVia.Host.ExecuteStandardAction(close)));
                hotkeys.AddHotkey(new _3S.ElreVia.Host.HotkeyInput("Print"));
                SystemInstances.ObjectMgr.SetObject(mo, true, null);
                return SystemInstances.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid).Object;
            }
            IObject left = Visu("Left", "OK"), right = Visu("Right", "CANCEL");
            var provider = (IInputActionFromHotkeysDiffSnippetProvider)_3S.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance(new Guid("3DFD2224-8690-4496-B5F4-764241F03952"));
            // Initialize refuses a visualization object with ArgumentException and accepts a
            // hotkeys configuration provider.
            Assert.Throws<ArgumentException>(() => provider.Initialize(left));
            provider.Initialize(new _3S.ElreVia.Host.HotkeysConfigurationProvider());
            // The context's number picks the hotkey: 0 is the close action.
            var ctx = new _3S.ElreVia.Host.InputActionFromHotkeysDiffSnippetContext(0);
            var l = provider.GetTree(left, ctx).ChildNodes.Single();
            var r = provider.GetTree(right, ctx).ChildNodes.Single();
            // Result is child 1 here, as in the element's tree, and its value differs between the
            // two sides.
            Assert.Equal(("Close dialog", "Result", "OK", "CANCEL"), (l.GetString(), l.ChildNodes[1].GetString(),
                l.ChildNodes[1].ChildNodes[0].GetString(), r.ChildNodes[1].ChildNodes[0].GetString()));
            // The action nodes match flat, while the Result values do not.
            Assert.Equal((true, false), (l.EqualsFlat(r), l.ChildNodes[1].ChildNodes[0].EqualsFlat(r.ChildNodes[1].ChildNodes[0])));
            Assert.Empty(provider.GetTree(left, new _3S.ElreVia.Host.InputActionFromHotkeysDiffSnippetContext(1)).ChildNodes);
        }

        /// <summary>
        /// The close action's Save, text, control check and generated code, in the order an editor
        /// would use them.
        /// </summary>
        [Fact]
        public void ACloseDialogActionClosesTheNamedDialogWithItsResultAndTakesOnlyItsOwnControl()
        {
            GenericVisualElem lamp = LampInVisu(out IMetaObjectStub visu);
            Run.Run("add-object", "0F0E35E5-58B9-4D14-BD89-8EFA76F5FEB4", "PLC/App", "Confirm");
            var factory = new InputCloseDialogActionFactory();
            var control = (InputCloseDialogControl)factory.CreateControl();
            var close = (InputCloseDialogAction)factory.CreateInputAction();
            close.Load(control, lamp);
            ((ComboBox)control.Controls["_cbDialog"]).Text = "Confirm";
            ((ComboBox)control.Controls["_cbResult"]).SelectedItem = "Cancel";
            // Save reads the dialog name from the combo box's text and the result from its
            // selected item.
            close.Save(control);
            Assert.Equal("Close Dialog : Confirm, Result : Cancel", close.ToString());
            // Save accepts only its own control type; another action's control gives
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => close.Save(new VisuUserMgmtInputActionControl()));

            SetActions(lamp, "OnMouseClick", close);
            // The action is read back from the event, and the variables it declares feed the
            // generation data.
            var action = (InputCloseDialogAction)lamp.InputConfiguration.InputEvents.Single().Actions.Single();
            var data = new _3S.ElreVia.Host.InputCodeGenerationData(lamp, 4096, action.GetVariablesToDeclare(visu.ProjectHandle, visu.ObjectGuid, lamp), null);
            string code = action.GenerateSTCode(data);
            // __var4 is compared with the name Confirm through StrICmp, with 0 taken as a match;
            // __var3 gets the result.
            Assert.Contains("IF VisuElems.StrICmp(ADR(__var4), ADR('Confirm')) = 0 THEN", code);
            Assert.Contains("__var3.SetResult(VisuElems.Visu_DialogResult.CANCEL);", code);
        }

        [Fact]
        public void AnInputBoxActionWritesItsVariableThroughTheNamedDialogAndWarnsOfASecondInputBox()
        {
            GenericVisualElem lamp = LampInVisu(out IMetaObjectStub visu);
            var input = new InputBoxInputAction();
            var control = new InputBoxInputControl();
            input.Load(control, lamp);
            // The variable, the dialog to open and a range from 0 to 100 are typed into the
            // control's text boxes.
            control.Controls["_tbVariable"].Text = "PLC_PRG.nSpeed";
            control.Controls["_cbInputType"].Text = "VisuDialogs.Numpad";
            control.Controls["_tbMin"].Text = "0";
            control.Controls["_tbMax"].Text = "100";
            input.Save(control);
            // The dialog chosen is listed as the one visualization the action refers to.
            Assert.Equal(new[] { "VisuDialogs.Numpad" }, input.ReferencedVisuNames);

            var data = new _3S.ElreVia.Host.InputCodeGenerationData(lamp, 4096, input.GetVariablesToDeclare(visu.ProjectHandle, visu.ObjectGuid, lamp), null);
            string code = input.GenerateSTCode(data);
            Assert.Contains("__var5 := ADR({p 4096}PLC_PRG.nSpeed) + INT_TO_UINT(__var6);", code);
            // The dialog's name is passed as a string to the generated call, followed by 1, a temp
            // flag and the lamp.
            Assert.Contains("'VisuDialogs.Numpad', 1, tempFlag, __var0^.Lamp1,", code);

            // Beside another kind of action the input box is consistent; a second input box on the event is warned of.
            SetActions(lamp, "OnMouseClick", input, new InputCloseDialogAction());
            // CheckConsistency returns null when it has nothing to report.
            Assert.Null(input.CheckConsistency(lamp.InputConfiguration.InputEvents.Single(), 0, 4096, false));
            SetActions(lamp, "OnMouseClick", input, new InputBoxInputAction());
            IInputEvent onClick = lamp.InputConfiguration.InputEvents.Single();
            // The second input box, at index 1, is the one that reports the inconsistency.
            Assert.Equal("The input configuration is inconsistent.", ((InputBoxInputAction)onClick.Actions[1]).CheckConsistency(onClick, 1, 4096, false).Message);
        }

        [Fact]
        public void AnInputBoxActionBeforeTheInputLibraryInitializesTheDialogsPadOnlyWhenTheDialogGivesOne()
        {
            GenericVisualElem lamp = LampInVisu(out IMetaObjectStub visu);
            // A lower compiler version than the one LampInVisu set is what switches the input
            // box's generated code.
            Run.Run("set-compiler-version", "3.5.3.0");
            var input = new InputBoxInputAction();
            var control = new InputBoxInputControl();
            input.Load(control, lamp);
            control.Controls["_tbVariable"].Text = "PLC_PRG.nSpeed";
            control.Controls["_cbInputType"].Text = "VisuDialogs.Numpad";
            // No range is given this time.
            input.Save(control);

            var data = new _3S.ElreVia.Host.InputCodeGenerationData(lamp, 4096, input.GetVariablesToDeclare(visu.ProjectHandle, visu.ObjectGuid, lamp), null);
            string code = input.GenerateSTCode(data);
            // Before the input library the dialog's pad is set up by hand: only once the dialog has given one.
            Assert.Matches(@"IF __var1 <> 0 THEN\s+__var1\^\.bInit := TRUE;", code);
        }

        [Fact]
        public void TheStepFrameSelectionShowsTheStoredStepAndStoresTheStepChosenUnderTheActionsNames()
        {
            // The visualization is not needed, hence the discard.
            GenericVisualElem lamp = LampInVisu(out IMetaObjectStub _);
            var frames = new FrameSelectionChangeInputAction();
            var control = new FrameSelectionControl();
            frames.Load(control, lamp);
            ((RadioButton)control.Controls.Find("_rbStepLocally", true).Single()).Checked = true;
            ((RadioButton)control.Controls.Find("_rbLast", true).Single()).Checked = true;
            // Stepping locally to the last frame reads as Last.
            frames.Save(control);
            Assert.Equal("Last", frames.ToString());

            // A fresh control shows that Load restores the stored choice and does not rely on the
            // old control's state.
            control = new FrameSelectionControl();
            frames.Load(control, lamp);
            Assert.True(((RadioButton)control.Controls.Find("_rbLast", true).Single()).Checked);
            ((RadioButton)control.Controls.Find("_rbFirst", true).Single()).Checked = true;
            // Saving the new choice replaces the stored one.
            frames.Save(control);
            Assert.Equal("First", frames.ToString());
        }

        [Fact]
        public void AGlobalFrameSelectionSwitchesEveryFrameToTheNamedVisualizationAndWarnsWithoutAnIndex()
        {
            GenericVisualElem lamp = LampInVisu(out IMetaObjectStub visu);
            var frames = new FrameSelectionChangeInputAction();
            var control = new FrameSelectionControl();
            frames.Load(control, lamp);
            ((RadioButton)control.Controls.Find("_rbGlobally", true).Single()).Checked = true;
            // Globally, the assign box names the visualization and the index box gives its index;
            // ToString quotes the name and appends the index.
            control.Controls.Find("_tbAssign", true).Single().Text = "Detail";
            control.Controls.Find("_tbIndex", true).Single().Text = "1";
            frames.Save(control);
            Assert.Equal("'Detail', 1", frames.ToString());

            var data = new _3S.ElreVia.Host.InputCodeGenerationData(lamp, 4096, frames.GetVariablesToDeclare(visu.ProjectHandle, visu.ObjectGuid, lamp), null);
            string code = frames.GenerateSTCode(data);
            Assert.Contains("__var0.SwitchToVisu('Detail', pClientData, {p 4098}1);", code);

            control.Controls.Find("_tbIndex", true).Single().Text = string.Empty;
            frames.Save(control);
            Assert.EndsWith("{warning 'The frame selection is configured invalidly.'}", frames.GenerateSTCode(data));
        }
    }
}
