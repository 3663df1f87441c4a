/*
 * Closes a named visualization dialog with a chosen result, either through generated IEC
 * structured text or directly at runtime. The dialog name, result and numpad/keypad flags move
 * between this object and InputCloseDialogControl through Load and Save. GenerateSTCode checks the
 * library version, then calls GenerateSTRecentLibrarySetInputCode. That code gets the dialog
 * manager, finds the dialog by a strategy chosen by version, sets the result and closes it. For a
 * numpad/keypad closed with OK, it first writes the edit box input back and closes only on
 * success. Execute does the same work on a running visualization instance. Save, SetPad and
 * Initialize compute _bPad from the numpad/keypad dialog list, and code generation recomputes it
 * when _bPadSet is false.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using _3S.ElreVia;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Refactoring;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.VisualObject;
using _3S.ElreVia.VisuGenerated;
using _3S.ElreVia.LanguageModelUtilities;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Input action that closes a dialog with a stored result name. Code generation, runtime
    /// execution, find/replace, refactoring renames and the web configuration XML all read the
    /// dialog name from this one object.
    /// </summary>
    [TypeGuid("{5D84B30D-2B79-4065-9DE4-596597FC09B4}")]
    [StorageVersion("3.3.0.0")]
    public class InputCloseDialogAction : GenericObject2, IInputAction, IInputActionReferencesVisualizations, IInputActionHasDeclaration, IInputActionHasDeclaration2, IFindReplace, IIntegratedVisuInputAction, IInputAction2, IInputActionHasDeclaration3, IInputAction3, IInputAction4, IInputActionSupportsRefactoring, IInputActionUsesCodeLiteral
    {
        #region fields

        /// <summary>
        /// Do not use anymore!
        /// Name of dialog to close
        /// </summary>
        [DefaultSerialization("Dialog")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        string _stDialogOld;

        /// <summary>
        /// Name of dialog to close
        /// </summary>
        [DefaultSerialization("Dialog33")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        string _stDialog;

        /// <summary>
        /// Result with which the dialog is closed
        /// </summary>
        [DefaultSerialization("Result")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        string _stResult = "OK";

        /// <summary>
        /// True when the configured dialog is one of the numpads/keypads. With result OK, this
        /// selects the code path that writes the edit box input back before closing.
        /// </summary>
        [DefaultSerialization("NumpadKeypad")]
        [StorageVersion("3.3.2.0")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        bool _bPad = false;

        /// <summary>
        /// Records whether _bPad has been determined. While this is false, code generation and
        /// AppendConfigurationXmlSnippet ignore the stored _bPad and search the numpad/keypad list
        /// again.
        /// </summary>
        [DefaultSerialization("NumpadKeypadSet")]
        [StorageVersion("3.3.2.0")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        bool _bPadSet = false;

        Guid _gdOwningObject;

        private const string DIALOGMANAGER = "dialogManager";
        private const string DIALOG = "dialog";
        private const string DIALOG_INST = "pDialog";
        private const string EDIT_RESULT = "nEditResult";
        private const short RESULT_OK = 0;
        #endregion

        #region constructors
        /// <summary>
        /// Default constructor (Storage)
        /// </summary>
        public InputCloseDialogAction()
        {
        }

        /// <summary>
        /// Used by the factory when a dialog is preset. The pad flags stay false and unset here, so
        /// pad detection happens later in Initialize, SetPad or code generation.
        /// </summary>
        public InputCloseDialogAction(string stDialog, string stResult)
        {
            _stDialog = stDialog;
            _stResult = stResult;
        }
        #endregion

        #region methods
        /// <summary>
        /// Finds the index of _stResult in the English result list and uses that index in the
        /// localized list. Both lists are split on ';', so entry i of one must match entry i of the
        /// other. For example, if _stResult equals the third English entry, nIndex is 2 and the
        /// third localized name is shown. An unknown result keeps nIndex at 0.
        /// </summary>
        public override string ToString()
        {
            string[] stValuesEnglish = InputCloseDialogControl.RESULT_VALUES_ENGLISH.Split(';'); // English names
            string[] stValues = Strings.InputDialog_Result.Split(';'); // localized names

            int nIndex = 0;
            for (int i = 0; i < stValuesEnglish.Length; i++)
                if (stValuesEnglish[i].Equals(this._stResult))
                    nIndex = i;

            return string.Format("Close Dialog : {0}, Result : {1}", _stDialog, stValues[nIndex]);
        }

        public override void AfterDeserialize()
        {
            base.AfterDeserialize();
            // Hands the helper the legacy name together with the current field by ref, so
            // _stDialog can be filled from the legacy value once loading is done.
            InputUtilities.ConvertOldReferencesDuringLoad(this._stDialogOld, ref this._stDialog);
        }
        /// <summary>
        /// Dialog to close
        /// </summary>
        internal string Dialog
        {
            get { return this._stDialog; }
            set { this._stDialog = value; }
        }
        /// <summary>
        /// Name of result with which the dialog is closed
        /// </summary>
        internal string Result
        {
            get { return this._stResult; }
            set
            {
                // Null is rejected because code generation calls _stResult.Equals("OK") and writes
                // _stResult into the generated SetResult call.
                if (value == null)
                {
                    throw new System.ArgumentNullException("Result");
                }
                this._stResult = value;
            }
        }


        /// <summary>
        /// Generates IEC SourceCode which closes the configured dialog.
        /// </summary>
        /// <returns>the IEC code</returns>
        public string GenerateSTCode(IInputCodeGenerationData data)
        {
            string stDialog = this.CompilerVersionDependentDialog;
            if ((stDialog != null) && (stDialog.Length > 0))
            {
                ILibraryIdentifiers maps = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
                Debug.Assert(maps != null);

                // Default variable names, used when data is not IInputCodeGenerationData2. In that
                // case stDialogNameVar and stDialogSize stay empty.
                string stDialogManager = "dialogManager";
                string stDialogToClose = "dialog";
                string stDialogInst = "pDialog";
                string stEditResult = "nEditResult";
                string stClientData = "pClientData";
                string stDialogNameVar = string.Empty;
                string stDialogSize = string.Empty;
                if (data is IInputCodeGenerationData2)
                {
                    IInputCodeGenerationData2 dataV2 = (IInputCodeGenerationData2)data;
                    // From profile 3.5.10 on, GetVariablesToDeclare declares six variables. Index
                    // 4 is the STRING that holds the parent dialog's name. Index 5 is the dialog
                    // manager "5" variable, which is passed on as the __QUERYINTERFACE target.
                    if (VisualizationProfileVersions.GE_V35_10)
                    {
                        Debug.Assert(dataV2.DeclaredVariables.Length == 6);
                        stDialogNameVar = dataV2.DeclaredVariables[4].VariableNames[0];
                        stDialogSize = dataV2.DeclaredVariables[5].VariableNames[0];
                    }
                    else
                    {
                        Debug.Assert(dataV2.DeclaredVariables.Length == 4);
                    }
                    stClientData = dataV2.SpecialVariables.ClientDataVariable;
                    // These indexes follow the order of the array built in GetVariablesToDeclare:
                    // dialog pointer, INT result, dialog manager, dialog. Reordering either side
                    // breaks the generated code.
                    stDialogInst = dataV2.DeclaredVariables[0].VariableNames[0];
                    stEditResult = dataV2.DeclaredVariables[1].VariableNames[0];
                    stDialogManager = dataV2.DeclaredVariables[2].VariableNames[0];
                    stDialogToClose = dataV2.DeclaredVariables[3].VariableNames[0];
                }

                bool bNewLib = false;
                IInputCodeGenerationData4 data4 = data as IInputCodeGenerationData4;
                if (data4 != null)
                {
                    // A language model major version of 1 or higher selects the newer library
                    // calls. These pass client data to WriteInputString and take the success
                    // constant from the library identifiers.
                    bNewLib = data4.MajorLanguageModelVersion >= 1;
                }

                StringBuilder sb = new StringBuilder(1500);
                sb.AppendLine(string.Format("{{IF defined(variable:{0})}}", maps.VersionIdentifiers.VisuElemBase_3_1_2_0));
                sb.AppendLine(this.GenerateSTRecentLibrarySetInputCode(stClientData, stDialogInst, stEditResult, stDialogManager, stDialogToClose,
                    stDialogNameVar, stDialogSize, bNewLib, data as IInputCodeGenerationData5));

                sb.AppendLine("{ELSE}");
                string stLibInfo = string.Format(Strings.OldLibraryVersionWithVersion_Pattern, "VisuElems.library", "3.1.2.0");
                sb.AppendLine(string.Format("{{error '{0}' show_compile}}", stLibInfo));
                sb.AppendLine("{END_IF}");

                return sb.ToString();
            }
            else
            {
                // A missing dialog name gives a compile warning instead of failing.
                string stWarning = Strings.NoDialogConfigured;
                return string.Format("{{warning '{0}' show_compile}}", stWarning);
            }
        }

        /// <summary>
        /// Uses the primary project's handle and the element's owning object, so THIS_DIALOG can
        /// later be resolved against that owner.
        /// </summary>
        public void Load(Control control, IVisualElem elem)
        {
            if (elem == null)
            {
                throw new ArgumentNullException("Argument must not be null for a call to Load(Control, IVisualElem)", "elem");
            }

            this.Load(control, APEnvironment.Engine.Projects.PrimaryProject.Handle, elem.OwningObjectGuid, elem);
        }

        /// <summary>
        /// Takes dialog and result from the editor and fixes the pad flag at this point, so later
        /// code generation does not search the dialog list again.
        /// </summary>
        public void Save(Control control)
        {
            if (control == null)
            {
                throw new System.ArgumentNullException("control");
            }

            if (!(control is InputCloseDialogControl))
            {
                throw new System.ArgumentException("control");
            }

            InputCloseDialogControl icdcControl = (InputCloseDialogControl)control;

            _stDialog = icdcControl.Dialog;
            _stResult = icdcControl.Result;
            _bPad = false;
            _bPadSet = true;

            string[] dialogs = Utilities.GetAllDialogs(DialogSearchType.OnlyNumpadsKeypads);
            // The loop does not break early, and any exact, case-sensitive name match sets _bPad.
            foreach (string name in dialogs)
            {
                if (name.Equals(_stDialog))
                {
                    _bPad = true;
                }
            }


            // Clearing the legacy name stops the fallback in CompilerVersionDependentDialog from
            // picking it. That fallback is used when _stDialog is null and _stDialogOld is not.
            _stDialogOld = null;
        }
        #region IFindReplace Members

        /// <summary>
        /// Exposes the dialog name as the only searchable text block, with position ids -1 and 0
        /// and zero offsets. Replace works on this single block.
        /// </summary>
        public SearchableTextBlock[] GetSearchableTextBlocks()
        {
            SearchableTextBlock[] sBlocks = new SearchableTextBlock[1];
            sBlocks[0] = new SearchableTextBlock();
            sBlocks[0].Text = this._stDialog;
            sBlocks[0].PositionIds = new long[] { -1, 0L };
            sBlocks[0].PositionOffsets = new int[2];

            return sBlocks;
        }

        /// <summary>
        /// Only the offset from the split position is used, because there is one block. The method
        /// removes nLength characters at that offset and inserts the replacement. Example:
        /// "DlgMain", offset 3, length 4, replacement "Edit" becomes "Dlg", then "DlgEdit". The
        /// offset plus the length must lie inside the name, or string.Remove throws.
        /// </summary>
        public void Replace(long nPosition, int nLength, string stReplacement)
        {
            long lId;
            short shOffset;
            PositionHelper.SplitPosition(nPosition, out lId, out shOffset);

            string stCaller = this._stDialog;
            stCaller = stCaller.Remove((int)shOffset, nLength);
            stCaller = stCaller.Insert((int)shOffset, stReplacement);

            this._stDialog = stCaller;
        }
        #endregion

        /// <summary>
        /// Builds the structured text body placed inside the version check by GenerateSTCode. If
        /// the dialog name is null, the result is an empty string.
        /// </summary>
        private string GenerateSTRecentLibrarySetInputCode(string stClientDataVar, string stDialogInst, string stEditResult,
            string stDialogManager, string stDialog, string stDialogNameVar, string stDialogManager5, bool bNewLib,
            IInputCodeGenerationData5 data5)
        {
            StringBuilder sb = new StringBuilder(1200);

            string stDialogName = this.CompilerVersionDependentDialog;
            if (stDialogName != null)
            {
                ILibraryIdentifiers maps = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
                Debug.Assert(maps != null);

                // Falls back to a live search of the numpad/keypad list when the flag was never
                // set, for example on objects stored before the pad fields existed.
                bool bPad = this._bPad;
                if (!_bPadSet)
                {
                    bPad = false;
                    string[] dialogs = Utilities.GetAllDialogs(DialogSearchType.OnlyNumpadsKeypads);
                    foreach (string name in dialogs)
                    {
                        if (name.Equals(stDialogName))
                        {
                            bPad = true;
                        }
                    }
                }

                sb.AppendLine(string.Format("{0} := {1}.GetDialogManager();", stDialogManager, maps.VisuManagerItf));

                // Three ways to find the dialog, chosen by version. Profile 3.5.10 or later uses
                // the parent visualization. Compiler 3.5.7 or later uses GetDialog with an
                // optional namespace prefix. Older compilers use a plain GetDialog by name.
                if (VisualizationProfileVersions.GE_V35_10)
                {
                    sb.AppendLine(string.Format("{0} := m_pParentVisu;", stDialogInst));
                    // THIS_DIALOG means the dialog that contains this element, so the parent
                    // visualization instance itself is closed.
                    if (stDialogName == InputCloseDialogControl.THIS_DIALOG)
                    {
                        sb.AppendLine(string.Format("{0} := {1}^;", stDialog, stDialogInst));
                    }
                    else
                    {
                        sb.AppendLine(string.Format("{0} := {1}^.GetName(FALSE);", stDialogNameVar, stDialogInst));
                        // If the parent's name matches the configured name, the parent is closed.
                        // Otherwise the dialog manager is queried for its "5" interface, and
                        // GetDialogToClose is called. A non-empty m_stNamespace is joined with
                        // '.', so namespace Lib and dialog Numpad give 'Lib.Numpad'.
                        sb.AppendLine(string.Format(@"IF VisuElems.StrICmp(ADR({0}), ADR('{1}')) = 0 THEN", stDialogNameVar, stDialogName));
                        sb.AppendLine(string.Format("{0} := {1}^;", stDialog, stDialogInst));
                        sb.AppendLine(@"ELSE");
                        sb.AppendLine(string.Format(@"IF __QUERYINTERFACE({0}, {1}) THEN", stDialogManager, stDialogManager5));
                        sb.AppendLine(@"IF VisuElems.LEN(m_stNamespace) > 0 THEN");
                        sb.AppendLine(string.Format(@"{0} := {1}.GetDialogToClose(VisuElems.CONCAT(m_stNamespace, '.{2}'));", stDialog, stDialogManager5, stDialogName));
                        sb.AppendLine(@"ELSE");
                        sb.AppendLine(string.Format(@"{0} := {1}.GetDialogToClose('{2}');", stDialog, stDialogManager5, stDialogName));
                        sb.AppendLine(@"END_IF");
                        sb.AppendLine(@"END_IF");
                        sb.AppendLine(@"END_IF");
                    }
                }
                else if (CompilerVersions.GE_V35_7)
                {
                    sb.AppendLine(@"IF VisuElems.LEN(m_stNamespace) > 0 THEN");
                    sb.AppendLine(string.Format(@"{0} := {1}.GetDialog(VisuElems.CONCAT(m_stNamespace, '.{2}'));", stDialog, stDialogManager, stDialogName));
                    sb.AppendLine(@"ELSE");
                    sb.AppendLine(string.Format(@"{0} := {1}.GetDialog('{2}');", stDialog, stDialogManager, stDialogName));
                    sb.AppendLine(@"END_IF");
                }
                else
                {
                    sb.AppendLine(string.Format(@"{0} := {1}.GetDialog('{2}');", stDialog, stDialogManager, stDialogName));
                }

                // The remaining statements run only when the lookup returned a dialog. Both
                // branches below close this IF.
                sb.AppendLine(string.Format("IF {0} <> 0 THEN", stDialog));

                // Setting the return value
                sb.AppendLine(string.Format("{0}.SetResult({2}.{1});", stDialog, _stResult, maps.Visu_DialogResult));

                // The "OK" check is exact and case-sensitive. Only a pad closed with OK writes the
                // typed value back to the edited variable.
                if (bPad && _stResult.Equals("OK"))
                {
                    // stDialogInst is reused here to hold the dialog's instance pointer, which
                    // gives access to its stVariableValue.
                    sb.AppendLine(string.Format("{0} := {1}.GetInstance();", stDialogInst, stDialog));

                    string stDataArg = string.Empty;
                    if (bNewLib)
                    {
                        stDataArg = @", " + stClientDataVar;
                    }

                    string writeInputString = string.Format(@"{0} := {1}^.Inputdata.EditboxInput.WriteInputString({2}^.stVariableValue{3});", stEditResult, stClientDataVar, stDialogInst, stDataArg);
                    // From compiler 3.5.6, a compile-time check picks the WSTRING writer when the
                    // pad instance has wstVariableValue, and otherwise the STRING writer.
                    if (CompilerVersions.GE_V35_6)
                    {
                        sb.AppendLine(string.Format("{{IF defined(variable:{0}^.wstVariableValue)}}", stDialogInst));
                        sb.AppendLine(string.Format(@"{0} := {1}^.Inputdata.EditboxInput.WriteInputStringW({2}^.wstVariableValue{3});", stEditResult, stClientDataVar, stDialogInst, stDataArg));
                        sb.AppendLine(@"{ELSE}");
                        sb.AppendLine(writeInputString);
                        sb.AppendLine(@"{END_IF}");
                    }
                    else
                    {
                        sb.AppendLine(writeInputString);
                    }
                    // The edit control response is added whatever the write result, so the client
                    // always gets feedback.
                    sb.AppendLine(string.Format(@"{0}^.PaintBuffer.AddEditControlResponse({1});", stClientDataVar, stEditResult));
                    string stEditboxSuccess;
                    // The success constant comes from the library identifiers for the newer
                    // library. Otherwise it is read from the client's edit box input.
                    if (bNewLib)
                    {
                        stEditboxSuccess = maps.EditBoxSuccess;
                    }
                    else
                    {
                        stEditboxSuccess = string.Format("{0}^.Inputdata.EditboxInput.EDITBOX_SUCCESS", stClientDataVar);
                    }
                    // The dialog is reset and closed only when the write succeeds. An optional
                    // ELSE branch added below reports a min/max error and leaves the dialog open.
                    sb.AppendLine(string.Format("IF {0} = {1} THEN", stEditResult, stEditboxSuccess));
                    sb.AppendLine(string.Format(@"{0}^.Inputdata.EditboxInput.ResetInput();", stClientDataVar, _stResult));
                    sb.AppendLine(string.Format(@"{0}.CloseDialog({1}, {2});", stDialogManager, stDialog, stClientDataVar));
                    // The built-in Numpad gets the min/max error branch from 3.5.4 and
                    // NumpadExtended from 3.5.8. From 3.5.17, any dialog that is a numpad
                    // visualization gets it. That is checked with FindNumKeypad when data5
                    // supplies project and owner, and by name in the dialog list otherwise.
                    if ((stDialogName.Equals("Numpad") && CompilerVersions.GE_V35_4) || (stDialogName.Equals("NumpadExtended") && CompilerVersions.GE_V35_8))
                    {
                        AddMinMaxInputError(stClientDataVar, stEditResult, sb);
                    }
                    else if (CompilerVersions.GE_V35_17)
                    {
                        if (data5 != null)
                        {
                            IMetaObjectStub keypad = FindNumKeypad(stDialogName, data5.ProjectHandle, data5.OwningObject);
                            if (keypad != null)
                            {
                                AddMinMaxInputError(stClientDataVar, stEditResult, sb);
                            }
                        }
                        else
                        {
                            string[] dialogs = Utilities.GetAllDialogs(DialogSearchType.OnlyNumpadsKeypads);
                            List<string> dialogList = new List<string>(dialogs);
                            if (dialogList.Contains(stDialogName))
                            {
                                AddMinMaxInputError(stClientDataVar, stEditResult, sb);
                            }
                        }
                    }
                    // Closes the success IF and then the IF that checks the dialog is not 0.
                    sb.AppendLine("END_IF\r\nEND_IF");
                }
                else
                {
                    if (bPad && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 20))
                    {
                        sb.AppendLine(string.Format(@"{0}^.Inputdata.EditboxInput.ResetInput();", stClientDataVar, _stResult));
                    }
                    sb.AppendLine(string.Format(@"{0}.CloseDialog({1}, {2});" + "\r\nEND_IF", stDialogManager, stDialog, stClientDataVar));
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Resolves the name to a visualization in the application that owns callingObject. It
        /// returns the stub only if that visualization's visual property has usage type Numpad, and
        /// null otherwise.
        /// </summary>
        private static IMetaObjectStub FindNumKeypad(string stDialogName, int projectHandle, Guid callingObject)
        {
            IVisualObjectSearchAlgorithms2 helper = APEnvironment.CreateVisualizationAlgorithmHelper();
            Guid app = DeriveAppGuidFromObjectGuid(projectHandle, callingObject);
            int visuProjectHandle;
            Guid guidVisuObject;
            if (helper.FindVisualization(stDialogName, projectHandle, app, out visuProjectHandle, out guidVisuObject))
            {
                IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(visuProjectHandle, guidVisuObject);
                if (mos != null)
                {
                    IVisualProperty vp = mos.GetProperty(Utilities.VisualPropertyGuid) as IVisualProperty;
                    if (vp != null && vp.UsageType == VisualUsageType.Numpad)
                    {
                        return mos;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Treats the parent of the calling object as its application. It returns Guid.Empty when a
        /// primary project exists and projectHandle belongs to another project.
        /// </summary>
        private static Guid DeriveAppGuidFromObjectGuid(int projectHandle, Guid objectGuid)
        {
            if (APEnvironment.Engine.Projects.PrimaryProject != null && APEnvironment.Engine.Projects.PrimaryProject.Handle != projectHandle)
            {
                return System.Guid.Empty;
            }

            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
            Debug.Assert(mos != null, "mos != null");
            return mos.ParentObjectGuid;
        }

        /// <summary>
        /// Appends an ELSE branch to the open IF on the write result, so it must be called before
        /// END_IF is written.
        /// </summary>
        private static void AddMinMaxInputError(string stClientDataVar, string stEditResult, StringBuilder sb)
        {
            sb.AppendLine("ELSE");
            sb.AppendLine(string.Format(@"{0}^.Inputdata.EditboxInput.SetMinMaxInputError({1});", stClientDataVar, stEditResult));
        }

        private string CompilerVersionDependentDialog
        {
            get
            {
                if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 0) || (this._stDialog == null && this._stDialogOld != null))
                {
                    return this._stDialogOld;
                }

                return this._stDialog;
            }
        }

        #region IInputActionHasDeclaration Members

        /// <summary>
        /// Returns nothing, because the needed variables come from GetVariablesToDeclare.
        /// </summary>
        public string GenerateDeclarationSnippet(IVisualElem elem)
        {
            return string.Empty;
        }


        #endregion

        #region IInputActionHasDeclaration2 Members

        public IVariableToDeclare[] GetVariablesToDeclare(IVisualElem elem)
        {
            // With no project or owner, a THIS_DIALOG name is not turned into the owner's name.
            return this.GetVariablesToDeclare(0, Guid.Empty, elem);
        }

        #endregion

        #region IInputActionReferencesVisualizations Members

        /// <summary>
        /// Returns the one referenced dialog name, or an empty array when none is set.
        /// </summary>
        public string[] ReferencedVisuNames
        {
            get
            {
                string stDialog = this.CompilerVersionDependentDialog;
                if (stDialog != null && stDialog.Length > 0)
                {
                    return new string[] { stDialog };
                }
                return new string[] { };
            }
        }
        #endregion

        /// <summary>
        /// Searches the numpad/keypad dialog list for an exact, case-sensitive match of the
        /// effective dialog name.
        /// </summary>
        private bool IsPad()
        {
            bool bPad = false;
            string stDialogName = this.CompilerVersionDependentDialog;
            if (stDialogName != null)
            {
                string[] dialogs = Utilities.GetAllDialogs(DialogSearchType.OnlyNumpadsKeypads);
                foreach (string name in dialogs)
                {
                    if (name.Equals(stDialogName))
                    {
                        bPad = true;
                    }
                }
            }

            return bPad;
        }

        /// <summary>
        /// Recomputes and marks the pad flag. The diff node calls this after replacing the dialog
        /// name, because the flag depends on that name.
        /// </summary>
        internal void SetPad()
        {
            _bPad = this.IsPad();
            _bPadSet = true;
        }

        #region IIntegratedVisuInputAction Members

        /// <summary>
        /// Fills _bPad when it is unset but leaves _bPadSet false, so the search runs again on
        /// every initialization.
        /// </summary>
        public void Initialize(IVisualElem visualElem, IVariablePreprocessor variablePreprocessor, Guid guidApplication)
        {
            if (!_bPadSet)
            {
                _bPad = this.IsPad();
            }
        }

        public IIntegratedVisuInputActionAvailability Available
        {
            get { return IIntegratedVisuInputActionAvailability.AvailableWithoutCodegenChange; }
        }

        public string Message
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Pad dialogs get one input variable for each stVariableValue or wstVariableValue
        /// parameter found on the keypad. If none are found, stVariableValue is used. Non-pad
        /// dialogs return null.
        /// </summary>
        public IInputVariable[] GetVariables(IVisualElem visualElem, IVariablePreprocessor variablePreprocessor, Guid guidApplication)
        {
            if (_bPad)
            {
                List<IInputVariable> variables = new List<IInputVariable>();

                int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                IVisualInterfaceVariable[] keypadParams = InputUtilities.GetNumpadKeypadParameters(_stDialog, projectHandle, guidApplication);

                if (keypadParams != null)
                {
                    for (int i = 0; i < keypadParams.Length; i++)
                    {
                        if (keypadParams[i].Name.Equals("stVariableValue", StringComparison.OrdinalIgnoreCase))
                        {
                            variables.Add(new InputVariable("stVariableValue", InputVariableType.StdLengthStringType, variablePreprocessor));
                        }
                        if (keypadParams[i].Name.Equals("wstVariableValue", StringComparison.OrdinalIgnoreCase))
                        {
                            variables.Add(new InputVariable("wstVariableValue", InputVariableType.StdLengthWStringType, variablePreprocessor));
                        }
                    }
                }
                if (variables.Count == 0)
                {
                    variables.Add(new InputVariable("stVariableValue", InputVariableType.StdLengthStringType, variablePreprocessor));
                }

                return variables.ToArray();
            }
            return null;
        }

        public bool FinalCheckHasErrors(IInputVariable[] variables, IVariablePreprocessor variablePreprocessor)
        {
            return false;
        }

        /// <summary>
        /// Runtime counterpart of the generated code. Errors are collected in errorMessage and
        /// thrown only after the close step. So if the result lookup fails or returns a type other
        /// than short, the dialog is still closed before the exception is thrown.
        /// </summary>
        public void Execute(IIntegratedVisuInputActionExecuteArguments arguments, IInputVariable[] variables, IVariablePreprocessor variablePreprocessor, IIntegratedVisuOnlineManager onlineManager)
        {
            var globalContext = arguments.GeneratedVisualizationInstance.GlobalContext;
            var dlgMgr = arguments.GeneratedVisualizationInstance.VisuManager.GetDialogManagerBase(globalContext);

            string dlgName = this._stDialog;
            // THIS_DIALOG is replaced by the name of the running visualization that contains the
            // element.
            if (dlgName == InputCloseDialogControl.THIS_DIALOG)
            {
                dlgName = arguments.Visualisation.GetName(false, globalContext);
            }

            var dlg = dlgMgr.GetDialog(dlgName, globalContext);
            string errorMessage = null;
            if (dlg != null)
            {
                bool closeDialog = true;
                object enumVal = arguments.EnumValueLookup.GetEnumValue("VISU_DIALOGRESULT", this._stResult);
                if (enumVal == null)
                {
                    errorMessage = string.Format(Strings.EnumValueLookupFailed_Error, "VISU_DIALOGRESULT", _stResult);
                }
                else if (enumVal is short)
                {
                    short accepted = (short)enumVal;
                    dlg.SetResult(accepted, globalContext);

                    // Pad input is written only for exactly one variable and a result value of 1.
                    // A nonzero write result keeps the dialog open and skips ResetInput, so the
                    // user can correct the entry.
                    if (_bPad && variables.Length == 1)
                    {
                        var inpStr = arguments.ClientData.Get_inputdata().Get_editboxinput();
                        if (accepted == 1)
                        {
                            accepted = inpStr.WriteInputString(variables[0].OnlineVarRef.Value.ToString(), arguments.ClientData, globalContext);
                            if (accepted != 0)
                                closeDialog = false;
                        }

                        if (closeDialog) inpStr.ResetInput(globalContext);
                    }
                }
                else
                {
                    errorMessage = string.Format(Strings.InvalidResultType_Error, enumVal.GetType());
                }

                if (closeDialog)
                {
                    dlgMgr.CloseDialog(dlg, arguments.ClientData, globalContext);
                }

            }
            else
            {
                errorMessage = string.Format(Strings.DialogToCloseNotFound_Error, dlgName);
            }

            if (errorMessage != null)
            {
                throw new IntegratedVisuInputActionException(errorMessage);
            }
        }
        #endregion

        /// <summary>
        /// Records the owning object and pushes the stored dialog and result into the editor
        /// control. Save reads them back.
        /// </summary>
        public void Load(Control control, int nProjectHandle, Guid gdOwningObject, IVisualElem elem)
        {
            if (control == null)
                throw new ArgumentNullException("control");

            if (!(control is InputCloseDialogControl))
                throw new ArgumentException("control");


            InputCloseDialogControl icdcControl = (InputCloseDialogControl)control;

            this._gdOwningObject = gdOwningObject;

            icdcControl.Dialog = this._stDialog;
            icdcControl.Result = this._stResult;
        }

        #region IInputAction2 Members

        public string LocalizedName
        {
            get { return Strings.InputCloseDialog_Name; }
        }

        public bool RequiresElementInstance
        {
            get { return false; }
        }

        /// <summary>
        /// The order of this array is the index contract used by GenerateSTCode. From profile
        /// 3.5.10 it adds a STRING for the parent's name and a dialog manager "5" variable. The
        /// pointer type is the dialog name plus VISU_FB_EXTENSION, or DWORD when _stDialog is
        /// empty. A THIS_DIALOG name is first replaced by the owning object's name when an owner
        /// GUID is given.
        /// </summary>
        public IVariableToDeclare[] GetVariablesToDeclare(int nProjectHandle, Guid gdOwningObject, IVisualElem optionalElem)
        {
            ILibraryIdentifiers maps = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
            Debug.Assert(maps != null);

            string stDialog = this.CompilerVersionDependentDialog;
            if (stDialog == InputCloseDialogControl.THIS_DIALOG && gdOwningObject != Guid.Empty)
            {
                stDialog = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdOwningObject).Name;
            }
            if (VisualizationProfileVersions.GE_V35_10)
            {
                return new IVariableToDeclare[]
                {
                    new InputVariableToDeclare(string.Format(@"POINTER TO {0}", string.IsNullOrEmpty(this._stDialog) ? "DWORD" : stDialog + Constants.VISU_FB_EXTENSION)),
                    new InputVariableToDeclare("INT"),
                    new InputVariableToDeclare(maps.IDialogManager),
                    new InputVariableToDeclare(maps.IVisualisationDialog),
                    new InputVariableToDeclare("STRING"),
                    new InputVariableToDeclare(maps.IDialogManager + "5")
                };
            }
            return new IVariableToDeclare[] 
            {
                new InputVariableToDeclare(String.Format(@"POINTER TO {0}",string.IsNullOrEmpty(this._stDialog)?"DWORD":stDialog + Constants.VISU_FB_EXTENSION)),
                new InputVariableToDeclare("INT"),
                new InputVariableToDeclare(maps.IDialogManager),
                new InputVariableToDeclare(maps.IVisualisationDialog)            
            };
        }

        /// <summary>
        /// Writes the Dialog, Result and Pad elements for the web visualization. Pad is the stored
        /// flag if it was set, or a fresh IsPad search; XmlConvert writes "true" or "false". No
        /// extra collection is returned.
        /// </summary>
        public ICollection<string> AppendConfigurationXmlSnippet(IVisualElem visualElem, IWebVisualizationXmlGenerator xmlGenerator, System.Xml.XmlTextWriter xmlwriter)
        {
            xmlwriter.WriteElementString("Dialog", _stDialog);
            xmlwriter.WriteElementString("Result", _stResult);
            string bPad;
            if (_bPadSet)
            {
                bPad = XmlConvert.ToString(_bPad);
            }
            else
            {
                bPad = XmlConvert.ToString(this.IsPad());
            }
            xmlwriter.WriteElementString("Pad", bPad);

            return null;
        }
        #endregion

        #region IInputActionHasDeclaration3 Members

        public IEnumerable<IInputCodeSnippet> STSnippets
        {
            get
            {
                return new IInputCodeSnippet[0];
            }
        }

        public bool SetSnippetValue(string stSnippet, byte btTag)
        {
            return false;
        }
        #endregion

        #region IInputAction3 Members

        /// <summary>
        /// The dialog's code object is named by appending "__vis" to the dialog name. There is none
        /// when no dialog is set.
        /// </summary>
        public IEnumerable<IInputCodeSnippet> STCodeObjects
        {
            get
            {
                if (String.IsNullOrEmpty(this._stDialog))
                    return new IInputCodeSnippet[0];
                else
                    return new IInputCodeSnippet[] { new InputCodeSnippet(this._stDialog + "__vis", 0, false) };
            }
        }

        #endregion

        #region IInputAction4 Members

        /// <summary>
        /// Lets the shared rename helper rewrite the dialog name, and reports whether it changed.
        /// </summary>
        public bool Rename(IRefactoringRenameOperation renameOperation, ICrossReferenceNode node)
        {
            bool bChanged;
            this._stDialog = Utilities.RenameReferencedVisualization(this._stDialog, renameOperation, node, out bChanged);

            return bChanged;
        }
        #endregion
        #endregion
    }
}
