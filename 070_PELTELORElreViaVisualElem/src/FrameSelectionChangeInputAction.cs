/*
 * Implements a visualization input action that changes which visualization a frame element shows,
 * in one of three modes: a fixed index on a local frame, a step (next, previous, first, last) on a
 * local frame, or a global switch by visualization name and index through the frame manager. The
 * configuration lives in three fields that the editor control fills through Load and Save, and
 * nearly every other method branches on _type and reads only the part for that mode. For compiled
 * visualizations the class emits declarations and Structured Text whose variable slots must line
 * up, while for integrated visualizations GetVariables supplies expressions that Execute later
 * reads back by index. Search, replace, rename and refactoring reach the global expressions
 * through a position code whose low six bits pick a ConfigurationEntry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.Security;
using _3S.ElreVia.ConvertedIECCode;
using _3S.ElreVia.Refactoring;
using _3S.ElreVia.LanguageModelUtilities;
using _3S.ElreVia.VisuGenerated;
using _3S.ElreVia.OnlineExpressionInterpreter;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.VisualObject;


using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
    [TypeGuid("{4DF7DF60-C933-4318-97D1-72BCD264F510}")]
    [StorageVersion("3.3.0.0")]
    public class FrameSelectionChangeInputAction : GenericObject2, IInputActionHasDeclaration, IInputActionHasDeclaration2, IInputAction, IInputActionHasCodeOncePerVisualization, _3S.ElreVia.VisuGenerated.IIntegratedVisuInputAction, IInputActionHasDeclaration3, IInputAction2, IInputAction3, IInputAction4, IInputActionSupportsRefactoring, IInputActionSupportsGenericRefactoring, IInputActionSupportsGetContentString
    {
        /// <summary>
        /// Local-mode configuration: the frame element and the fixed index to show. It stays null
        /// until the constructor gets a local configuration or Save copies it from the control, so
        /// readers check for null (and Valid) before use.
        /// </summary>
        [DefaultSerialization("Selection")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private SelectedFrameInfo _selection;

        /// <summary>
        /// Selects which of the three configurations is active; code generation, declarations,
        /// search and refactoring all branch on it, and the other configurations are kept but
        /// ignored.
        /// </summary>
        [DefaultSerialization("SelType")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private FrameSelectionConfigurationType _type;

        /// <summary>
        /// Step-local configuration: the frame element and which step action to take. It is null
        /// unless set by the constructor or Save, and it carries a later storage version than the
        /// other fields.
        /// </summary>
        [DefaultSerialization("SelectionStep")]
        [StorageVersion("3.5.14.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private SelectedStepFrameInfo _selectionStep;

        /// <summary>
        /// Default names used by the local code generator when the generation data does not supply
        /// declared or special variable names.
        /// </summary>
        private const string VISUMEMBERVAR = "m_pParentVisu";
        private const string VISUPARENTVAR = "pParentVisu";
        private const string FRAMEMANTEMPVAR = "locframes";
        private const sbyte INDEX_ASSIGN = 0;
        private const sbyte INDEX_INDEX = 1;

        /// <summary>
        /// Global-mode configuration: whether the target visualization is a literal name or an
        /// expression, plus the index expression. Unlike the local fields it is created eagerly, so
        /// global code paths can read it without a null check.
        /// </summary>
        [DefaultSerialization("GlobSel")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private GlobalFrameSelection _globalSelection = new GlobalFrameSelection();

        /// <summary>
        /// Parameterless constructor; it leaves _type at its default and the local and step-local
        /// selections null.
        /// </summary>
        public FrameSelectionChangeInputAction()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public FrameSelectionChangeInputAction(FrameSelectionConfigurationType type, ILocalFrameSelectionChange localConfiguration, IGlobalFrameSelectionChange globalConfiguration, IStepLocalFrameSelectionChange stepLocalConfiguration)
        {
            // Recreated here so that each instance gets its own global selection even if the field
            // initializer changes.
            _globalSelection = new GlobalFrameSelection();
            _type = type;

            // Each configuration is copied only when supplied; a null argument leaves that part
            // unset (local and step-local) or at its defaults (global).
            if (null != localConfiguration)
            {
                _selection = new SelectedFrameInfo();
                _selection.FrameElement = localConfiguration.FrameElement;
                _selection.SelectedIndex = localConfiguration.SelectedIndex;
            }
            if (null != stepLocalConfiguration)
            {
                _selectionStep = new SelectedStepFrameInfo();
                _selectionStep.FrameElement = stepLocalConfiguration.FrameElement;
                _selectionStep.SelectedAction = stepLocalConfiguration.SelectedAction;
            }
            if (null != globalConfiguration)
            {
                _globalSelection.Type = globalConfiguration.Type;
                _globalSelection.AssignDirectly = globalConfiguration.AssignDirectly;
                _globalSelection.AssignExpression = globalConfiguration.AssignExpression;
                _globalSelection.IndexExpression = globalConfiguration.IndexExpression;
            }
        }
        /// <summary>
        /// Builds a short display text for the active mode. Example: global with a direct name Main
        /// and index expression 2 gives "'Main', 2"; local with index 3 gives "3". An invalid local
        /// selection, a missing step selection or an unknown step action gives an empty string.
        /// </summary>
        public override string ToString()
        {
            string stRet = String.Empty;
            switch (_type)
            {
                case FrameSelectionConfigurationType.Locally:
                    if (_selection != null && _selection.Valid)
                    {
                        stRet = string.Format("{0}", _selection.selectedindex);
                    }
                    break;
                case FrameSelectionConfigurationType.Globally:
                    string stAssign = String.Empty;
                    // Only the direct-name form is quoted, since it is a literal string; an
                    // expression is shown as typed. Any other assign type leaves the first part
                    // empty.
                    switch (_globalSelection.assignType)
                    {
                        case AssignType.Directly:
                            stAssign = string.Format("'{0}'", _globalSelection.stAssignDirectly);
                            break;
                        case AssignType.Expression:
                            stAssign = this._globalSelection.stAssignExpression;
                            break;
                    }
                    stRet = string.Format("{0}, {1}", stAssign, _globalSelection.stIndexExpression);
                    break;
                case FrameSelectionConfigurationType.StepLocally:
                    if (_selectionStep != null)
                    {
                        switch (_selectionStep.SelectedAction)
                        {
                            case EStepLocalFrameSelectionAction.SwitchToNextVisu:
                                stRet = Strings.FrameSelectionInput_SwitchNext;
                                break;
                            case EStepLocalFrameSelectionAction.SwitchToPreviousVisu:
                                stRet = Strings.FrameSelectionInput_SwitchPrev;
                                break;
                            case EStepLocalFrameSelectionAction.SwitchToLastVisu:
                                stRet = Strings.FrameSelectionInput_SwitchLast;
                                break;
                            case EStepLocalFrameSelectionAction.SwitchToFirstVisu:
                                stRet = Strings.FrameSelectionInput_SwitchFirst;
                                break;
                        }
                    }
                    break;
            }
            return stRet;
        }

        /// <summary>
        /// Internal accessors expose the stored configuration objects themselves, so changes made
        /// through them change this action.
        /// </summary>
        internal FrameSelectionConfigurationType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        internal GlobalFrameSelection GlobalFrameSelection
        {
            get
            {
                return _globalSelection;
            }
        }
        internal SelectedFrameInfo SelectedFrameInfo
        {
            get
            {
                return _selection;
            }
        }
        internal SelectedStepFrameInfo SelectedStepFrameInfo
        {
            get
            {
                return _selectionStep;
            }
        }

        #region IInputAction Members

        /// <summary>
        /// Generates Structured Text code to be executed as input action
        /// </summary>
        public string GenerateSTCode(IInputCodeGenerationData data)
        {
            string stCode = string.Empty;

            switch (_type)
            {
                case FrameSelectionConfigurationType.Locally:
                    Guid gdOwningObject;
                    IInputCodeGenerationData5 dataV3_5_11 = data as IInputCodeGenerationData5;
                    if (dataV3_5_11 != null)
                    {
                        gdOwningObject = dataV3_5_11.OwningObject;
                    }
                    else if (data.Element != null)
                    {
                        gdOwningObject = data.Element.OwningObjectGuid;
                    }
                    else
                    {
                        throw new InvalidOperationException("The code generation for the frame selection is not possible with the given arguments");
                    }
                    // The cast may yield null; GetLocalSelectionCode then falls back to the
                    // default variable names.
                    stCode = GetLocalSelectionCode(gdOwningObject, data as IInputCodeGenerationData2);
                    break;

                case FrameSelectionConfigurationType.StepLocally:
                    if (Utilities.GetCurrentVisuElemBaseVersion() >= new Version(3,5,11,0))
                    {
                        IInputCodeGenerationData5 dataV3_5_11_0 = data as IInputCodeGenerationData5;
                        if (dataV3_5_11_0 != null)
                        {
                            gdOwningObject = dataV3_5_11_0.OwningObject;
                        }
                        else
                        {
                            throw new InvalidOperationException("The code generation for the frame selection is not possible with the given arguments");
                        }
                        stCode = GetStepLocalSelectionCode(gdOwningObject, dataV3_5_11_0);
                    }
                    break;

                case FrameSelectionConfigurationType.Globally:
                    stCode = GetGlobalSelectionCode(data);
                    break;
            }
            return stCode;
        }
        
        /// <summary>
        /// Loads the configuration data for this input into the specified control
        /// </summary>
        public void Load(Control control, IVisualElem elem)
        {
            if (elem == null)
                throw new ArgumentNullException("elem");

            this.Load(control, APEnvironment.Engine.Projects.PrimaryProject.Handle, elem.OwningObjectGuid, elem);
        }

        /// <summary>
        /// Saves the configuration data for this input into the sender of the Apply-event
        /// </summary>
        public void Save(Control control)
        {
            if (control == null)
                throw new ArgumentNullException("control");

            if (!(control is FrameSelectionControl))
                throw new ArgumentException("control");

            FrameSelectionControl ctrl = (FrameSelectionControl)control;


            this._selection = ctrl.LocalSelection.Selection;
            this._selectionStep = ctrl.StepLocalSelection.Selection;
            this._globalSelection.stAssignDirectly = ctrl.GlobalSelection.AssignDirectlyValue;
            this._globalSelection.stAssignDirectlyOld = null;
            this._globalSelection.stAssignExpression = ctrl.GlobalSelection.AssignExpressionValue;
            this._globalSelection.stIndexExpression = ctrl.GlobalSelection.AssignIndexValue;
            this._globalSelection.assignType = ctrl.GlobalSelection.AssignType;

            this._type = ctrl.ConfigurationType;
        }

        /// <summary>
        /// Returns the VisualElem with the given Guid from the given visual object
        /// </summary>
        private IVisualElem FindFrameElementByGuid(Guid gElem, Guid gObject)
        {
            IEnumerable enumerator = GetElementsByObjectGuid(gObject, false);
            
            if (enumerator == null)
                return null;

            foreach (IVisualElem visElem in enumerator)
            {
                if (visElem.Identification == gElem)
                    return visElem;
            }

            return null;
        }


        /// <summary>
        /// Overload that throws when the visualization cannot be found; Load uses it because the
        /// editor cannot be filled without elements.
        /// </summary>
        private IEnumerable GetElementsByObjectGuid(Guid gObject)
        {
            return GetElementsByObjectGuid(gObject, true);
        }
        /// <summary>
        /// Finds the visualization in any open project, opens it for reading and returns its
        /// element list, flattened where InputUtilities allows it so that frames nested in groups
        /// are also found.
        /// </summary>
        private IEnumerable GetElementsByObjectGuid(Guid gObject, bool bThrowIfNotFound)
        {
            IMetaObjectStub objInfo = Utilities.FindMetaObjectStubInAllProjects(gObject);
            if (objInfo == null)
            {
                if (bThrowIfNotFound)
                    throw new ArgumentException("Cannot find visual object", "gObject");
                else
                    return null;
            }

            IMetaObject metaObj = APEnvironment.ObjectMgr.GetObjectToRead(objInfo.ProjectHandle, objInfo.ObjectGuid);
            
            System.Diagnostics.Debug.Assert(metaObj != null);
            _3S.ElreVia.VisualObject.IVisualObject obj = (_3S.ElreVia.VisualObject.IVisualObject)metaObj.Object;
            System.Diagnostics.Debug.Assert(obj != null);
            
            return InputUtilities.GetElementListFlatIfPossible(obj);
        }

        /// <summary>
        /// The given Element is the frame element. So the owning object is used to
        /// generate the declaration snippet needed for the action
        /// </summary>
        /// <param name="elem">The element this action is used for</param>
        /// <returns>The snippet to be inserted into the main declaration pane</returns>
        public string GenerateDeclarationSnippet(IVisualElem elem)
        {
            string result = String.Empty;
            switch (_type)
            {
                case FrameSelectionConfigurationType.Locally:
                    IMetaObjectStub objStub = Utilities.FindMetaObjectStubInAllProjects(elem.OwningObjectGuid);
                    StringBuilder sbApp = new StringBuilder();
                    if (objStub != null)
                    {
                        sbApp.Append("{implicit on}\r\n");
                        sbApp.AppendFormat("{0} : POINTER TO {1};", VISUPARENTVAR, objStub.Name + Constants.VISU_FB_EXTENSION);
                        sbApp.Append("{implicit off}\r\n");
                    }
                    result = sbApp.ToString();
                    break;

                case FrameSelectionConfigurationType.Globally:
                    ILibraryIdentifiers libraryIdentifiers = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
                    Debug.Assert(libraryIdentifiers != null);
                    result = string.Format("{0} : {1};", FRAMEMANTEMPVAR, libraryIdentifiers.IFrameManager);
                    break;

                case FrameSelectionConfigurationType.StepLocally:
                    break;
            }
            return result;
        }

        /// <summary>
        /// Passes -1 as the project handle; the three-argument overload does not use the handle, it
        /// looks the owning object up in all projects.
        /// </summary>
        public IVariableToDeclare[] GetVariablesToDeclare(IVisualElem elem)
        {
            return this.GetVariablesToDeclare(-1, elem.OwningObjectGuid, elem);
        }

        /// <summary>
        /// Exposes the global expressions to text search as two blocks: block 0 holds the direct
        /// name or the assign expression, block 1 the index expression. Empty text is given as a
        /// single space. Each block's second position id is its ConfigurationEntry value, which
        /// Replace and GetContentString later decode. Other modes have nothing searchable and
        /// return an empty array.
        /// </summary>
        public SearchableTextBlock[] GetSearchableTextBlocks()
        {
            int nPosition = 0;
            if (this._type == FrameSelectionConfigurationType.Globally)
            {
                SearchableTextBlock[] blocks = new SearchableTextBlock[2];
                switch (this._globalSelection.assignType)
                {
                    case AssignType.Directly:
                        blocks[0] = new SearchableTextBlock();
                        blocks[0].Text = _globalSelection.stAssignDirectly.Length > 0 ? _globalSelection.stAssignDirectly : " ";
                        // nPosition is still 0 here, which equals
                        // ConfigurationEntry.AssignDirectly.
                        blocks[0].PositionIds = new long[] { -1L, (long)nPosition };
                        blocks[0].PositionOffsets = new int[] { 0, 0 };
                        break;
                    case AssignType.Expression:
                        nPosition = (int)ConfigurationEntry.AssignExpression;
                        blocks[0] = new SearchableTextBlock();
                        blocks[0].Text = _globalSelection.stAssignExpression.Length > 0 ? _globalSelection.stAssignExpression : " ";
                        blocks[0].PositionIds = new long[] { -1L, (long)nPosition };
                        blocks[0].PositionOffsets = new int[] { 0, 0 };
                        break;
                }
                nPosition = (int)ConfigurationEntry.AssignIndex;
                string stIndexExpression = _globalSelection.stIndexExpression;
                blocks[1] = new SearchableTextBlock();
                blocks[1].Text = stIndexExpression.Length > 0 ? stIndexExpression : " ";
                blocks[1].PositionIds = new long[] { -1L, (long)nPosition };
                blocks[1].PositionOffsets = new int[] { 0, 0 };

                return blocks;
            }

            return new SearchableTextBlock[0];
        }


        /// <summary>
        /// Replaces nLength characters at the offset inside one global expression. Example: index
        /// expression "nOld+1", offset 0, length 4 and replacement "nNew" give "nNew+1". The low
        /// six bits of the position pick the field; for instance a position part of 0x42 masks to
        /// 2, the index expression.
        /// </summary>
        public void Replace(long nPosition, int nLength, string stReplacement)
        {
            long position;
            short offset;
            PositionHelper.SplitPosition(nPosition, out position, out offset);

            int nInstruction = (int)(position & 0x3F);
            string expressionRef = string.Empty;
            switch ((ConfigurationEntry)nInstruction)
            {
                case ConfigurationEntry.AssignDirectly:
                    expressionRef = _globalSelection.stAssignDirectly;
                    break;
                case ConfigurationEntry.AssignExpression:
                    expressionRef = _globalSelection.stAssignExpression;
                    break;
                case ConfigurationEntry.AssignIndex:
                    expressionRef = _globalSelection.stIndexExpression;
                    break;
                default:
                    break;
            }

            // Remove and Insert return new strings, so the result must be written back to the
            // field by the second switch.
            expressionRef = expressionRef.Remove(offset, nLength);
            expressionRef = expressionRef.Insert(offset, stReplacement);

            switch ((ConfigurationEntry)nInstruction)
            {
                case ConfigurationEntry.AssignDirectly:
                    _globalSelection.stAssignDirectly = expressionRef;
                    break;
                case ConfigurationEntry.AssignExpression:
                    _globalSelection.stAssignExpression = expressionRef;
                    break;
                case ConfigurationEntry.AssignIndex:
                    _globalSelection.stIndexExpression = expressionRef;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Identifies the three global expressions inside a position. Its values are used as search
        /// position ids, as snippet tags and as offsets added to the code generation base position,
        /// so they must stay stable.
        /// </summary>
        private enum ConfigurationEntry : long
        {
            AssignDirectly = 0,
            AssignExpression = 1,
            AssignIndex = 2,
        };

        private string GetLocalSelectionCode(Guid gdOwningObject, IInputCodeGenerationData2 data)
        {
            if (_selection != null && _selection.Valid)
            {
                 ILibraryIdentifiers libraryIdentifiers = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
                 Debug.Assert(libraryIdentifiers != null);

                IVisualElem elemFrame;
                elemFrame = FindFrameElementByGuid(_selection.guidFrameElement, gdOwningObject);
                if (elemFrame != null)
                {
                    string visuParentVar = VISUPARENTVAR;
                    string visuMemberVar = VISUMEMBERVAR;
                    string clientDataVar = "pClientData";
                    if (data != null)
                    {
                        // The local declaration contributes exactly one variable, the parent
                        // visualization pointer, so the first declared name is used for it.
                        Debug.Assert(data.DeclaredVariables.Length == 1);
                        Debug.Assert(data.DeclaredVariables[0].Count == 1);
                        visuParentVar = data.DeclaredVariables[0].VariableNames[0];
                        visuMemberVar = data.SpecialVariables.ParentVisuVariable;
                        clientDataVar = data.SpecialVariables.ClientDataVariable;
                    }

                    StringBuilder sbCode = new StringBuilder(400);
                    bool bGenerateSingletonCode = (!(data is IInputCodeGenerationData3)) || ((IInputCodeGenerationData3)data).GenerateSingletonCode;
                    if (bGenerateSingletonCode)
                    {
                        sbCode.AppendLine(string.Format("{{IF NOT defined(variable:{0})}}", libraryIdentifiers.VersionIdentifiers.VisuElemFct_3_0_2_1));
                        string stMsg = Strings.OldLibraryVersionWithVersion_Pattern;
                        stMsg = string.Format(stMsg, "VisuElems.library", "3.0.2.1");
                        sbCode.AppendLine(string.Format("{{warning '{0}' show_compile}}", stMsg));
                        sbCode.AppendLine("{ELSE}");
                    }

                    sbCode.AppendFormat("{0} := {1};\r\n", visuParentVar, visuMemberVar);
                    sbCode.AppendFormat("{0}^.{1}.{2}({3}, {4});\r\n", visuParentVar, elemFrame.InstanceName, "SETVISUINDEX", clientDataVar, _selection.selectedindex);
                    if (bGenerateSingletonCode)
                    {
                        sbCode.AppendLine("{END_IF}");
                    }

                    return sbCode.ToString();
                }
                else
                {
                    return string.Format("{{warning '{0}'}}", Strings.InvalidFrameElementSelected_Warning);
                }
            }

            return String.Empty;
        }

        /// <summary>
        /// Emits code for a step action on a local frame. It reads the current index with
        /// GetVisuIndex, computes the new index in the declared INT variable and applies it with
        /// SETVISUINDEX. Without a frame element, with the frame not found or without generation
        /// data, it returns a compile warning instead.
        /// </summary>
        private string GetStepLocalSelectionCode(Guid gdOwningObject, IInputCodeGenerationData5 data)
        {
            string result = string.Empty;
            if (_selectionStep != null && _selectionStep.FrameElement != Guid.Empty)
            {
                ILibraryIdentifiers libraryIdentifiers = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
                Debug.Assert(libraryIdentifiers != null);

                IVisualElem elemFrame = FindFrameElementByGuid(_selectionStep.FrameElement, gdOwningObject);
                if (elemFrame != null && data != null)
                {
                    // Slot 0 is the parent visualization pointer and slot 1 the INT index,
                    // matching the two variables GetVariablesToDeclare returns for step-local
                    // mode.
                    string pParentVisuVariable = data.DeclaredVariables[0].VariableNames[0];
                    string pInstanceIndexVariable = data.DeclaredVariables[1].VariableNames[0];
                    string visuMemberVar = data.SpecialVariables.ParentVisuVariable;
                    string clientDataVar = data.SpecialVariables.ClientDataVariable;

                    StringBuilder sbCode = new StringBuilder(400);
                    sbCode.AppendFormat("{0} := {1};\r\n\r\n", pParentVisuVariable, visuMemberVar);
                    switch (_selectionStep.SelectedAction)
                    {
                        case EStepLocalFrameSelectionAction.SwitchToNextVisu:
                            sbCode.AppendLine("// Go to next frame");
                            sbCode.AppendFormat("{0} := {1}^.{2}.{3}({4});\r\n",
                                            pInstanceIndexVariable,
                                            pParentVisuVariable,
                                            elemFrame.InstanceName,
                                            "GetVisuIndex",
                                            clientDataVar);
                            // Generated Next logic: with 4 visualizations, index 1 becomes 2,
                            // while index 3 (already last) or an invalid -1 both become 3, so the
                            // step never wraps around.
                            sbCode.AppendFormat("IF ({0} >= 0) AND ({0} < {1}^.{2}.{3} -1) THEN\r\n",
                                            pInstanceIndexVariable,
                                            pParentVisuVariable,
                                            elemFrame.InstanceName,
                                            "VisualizationCount");
                            sbCode.AppendFormat("   {0} := {0} +1;\r\n", pInstanceIndexVariable);
                            sbCode.AppendLine("ELSE");
                            sbCode.AppendFormat("   {0} := {1}^.{2}.{3} -1;\r\n",
                                            pInstanceIndexVariable,
                                            pParentVisuVariable,
                                            elemFrame.InstanceName,
                                            "VisualizationCount");
                            sbCode.AppendLine("END_IF");
                            break;
                        case EStepLocalFrameSelectionAction.SwitchToPreviousVisu:
                            sbCode.AppendLine("// Go to previous frame");
                            sbCode.AppendFormat("{0} := {1}^.{2}.{3}({4});\r\n",
                                            pInstanceIndexVariable,
                                            pParentVisuVariable,
                                            elemFrame.InstanceName,
                                            "GetVisuIndex",
                                            clientDataVar);
                            // Generated Previous logic: index 2 becomes 1, while index 0 or an
                            // out-of-range index such as 5 with 4 visualizations becomes 0.
                            sbCode.AppendFormat("IF ({0} > 0) AND ({0} < {1}^.{2}.{3}) THEN\r\n",
                                            pInstanceIndexVariable,
                                            pParentVisuVariable,
                                            elemFrame.InstanceName,
                                            "VisualizationCount");
                            sbCode.AppendFormat("   {0} := {0} -1;\r\n", pInstanceIndexVariable);
                            sbCode.AppendLine("ELSE");
                            sbCode.AppendFormat("   {0} := 0;\r\n", pInstanceIndexVariable);
                            sbCode.AppendLine("END_IF");
                            break;
                        case EStepLocalFrameSelectionAction.SwitchToFirstVisu:
                            sbCode.AppendLine("// Go to first frame");
                            sbCode.AppendFormat("{0} := 0;\r\n", pInstanceIndexVariable);
                            break;
                        case EStepLocalFrameSelectionAction.SwitchToLastVisu:
                            sbCode.AppendLine("// Go to last frame");
                            sbCode.AppendFormat("{0} := {1}^.{2}.{3} -1;\r\n",
                                            pInstanceIndexVariable,
                                            pParentVisuVariable,
                                            elemFrame.InstanceName,
                                            "VisualizationCount");
                            break;
                    }

                    // Written after the switch so that every step action, including First and
                    // Last, ends by applying the computed index.
                    sbCode.AppendFormat("{0}^.{1}.{2}({3}, {4});\r\n", pParentVisuVariable, elemFrame.InstanceName, "SETVISUINDEX", clientDataVar, pInstanceIndexVariable);

                    result = sbCode.ToString();
                }
                else
                {
                    result = string.Format("{{warning '{0}' show_compile}}", Strings.InvalidFrameElementSelected_Warning);
                }
            }
            else
            {
                result = string.Format("{{warning '{0}' show_compile}}", Strings.InvalidFrameElementSelected_Warning);
            }

            return result;
        }

        private string GetGlobalSelectionCode(IInputCodeGenerationData data)
        {
            StringBuilder sbCode = new StringBuilder(400);

            // Read once, since the compiler-version check it makes is used for the validation, the
            // generated call and the login check.
            var assignDirectly = CompilerVersionDependentGlobalAssignDirectly;

            if ((string.IsNullOrWhiteSpace(this._globalSelection.stIndexExpression)) || (this._globalSelection.assignType == AssignType.Directly &&
                (string.IsNullOrWhiteSpace(assignDirectly))) || (this._globalSelection.assignType == AssignType.Expression && 
                (string.IsNullOrWhiteSpace(this._globalSelection.stAssignExpression))))
            {
                if (CompilerVersions.GE_V35_17)
                {
                    string stError = string.Format(Strings.VisuIsLogin, assignDirectly);
                    sbCode.AppendFormat("{{IF defined(pou:{0})}}\r\n{{p {1}}}{{error '{2}' show_compile}}\r\n{{END_IF}}\r\n", assignDirectly + "__loginvis", data.BasePosition, stError);
                }
                sbCode.AppendFormat("{{warning '{0}'}}", Strings.InvalidFrameSelectionConfig_Warning);
            }

            else
            {
                string visuMemberVar = FRAMEMANTEMPVAR;
                string clientDataVar = "pClientData";
                ILibraryIdentifiers libraryIdentifiers = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
                Debug.Assert(libraryIdentifiers != null);
                if (data is IInputCodeGenerationData2)
                {
                    IInputCodeGenerationData2 data2 = (IInputCodeGenerationData2)data;
                    Debug.Assert(data2.DeclaredVariables.Length == 1);
                    Debug.Assert(data2.DeclaredVariables[0].Count == 1);
                    visuMemberVar = data2.DeclaredVariables[0].VariableNames[0];
                    clientDataVar = data2.SpecialVariables.ClientDataVariable;
                }

                sbCode.AppendFormat("{0} := {1}.GetFrameManager();\r\n", visuMemberVar, libraryIdentifiers.VisuManagerItf);

                string stAssign = string.Empty;
                switch (this._globalSelection.assignType)
                {
                    case AssignType.Directly:
                        stAssign = string.Format("'{0}'", assignDirectly);
                        break;
                    case AssignType.Expression:
                        // Adding the entry value to the base position tags the expression with a
                        // position from which the low bits give back AssignExpression.
                        stAssign = string.Format("{{p {0}}}{1}", data.BasePosition + ConfigurationEntry.AssignExpression, this._globalSelection.stAssignExpression);
                        break;
                }
                sbCode.AppendFormat("{0}.SwitchToVisu({1}, {2}, {{p {3}}}{4});\r\n", visuMemberVar, stAssign, clientDataVar, data.BasePosition + ConfigurationEntry.AssignIndex, this._globalSelection.stIndexExpression);

                // The login check is repeated in the valid case, but only for a direct name,
                // because an expression's value is unknown at compile time.
                if (this._globalSelection.assignType == AssignType.Directly && CompilerVersions.GE_V35_17)
                {
                    string stError = string.Format(Strings.VisuIsLogin, assignDirectly);
                    sbCode.AppendFormat("{{IF defined(pou:{0})}}\r\n{{p {1}}}{{error '{2}' show_compile}}\r\n{{END_IF}}\r\n", assignDirectly + "__loginvis", data.BasePosition, stError);
                }
            }

            return sbCode.ToString();
        }

        private string CompilerVersionDependentGlobalAssignDirectly
        {
            get
            {
                if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 0, 0) &&
                    !(this._globalSelection.stAssignDirectly == string.Empty && !string.IsNullOrEmpty(this._globalSelection.stAssignDirectlyOld)))
                {
                    return this._globalSelection.stAssignDirectly;
                }
                return this._globalSelection.stAssignDirectlyOld ?? string.Empty;
            }
        }

        #endregion

        #region IInputActionHasCodeOncePerVisualization Members

        /// <summary>
        /// Generates Structured Text code to be executed once per visualization
        /// </summary>
        public string GenerateSTCodeOncePerVisu()
        {
            ILibraryIdentifiers libraryIdentifiers = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
            Debug.Assert(libraryIdentifiers != null);
            StringBuilder sbCode = new StringBuilder(200);
            sbCode.AppendLine(string.Format("{{IF NOT defined(variable:{0})}}", libraryIdentifiers.VersionIdentifiers.VisuElemFct_3_0_2_1));
            string stMsg = Strings.OldLibraryVersionWithVersion_Pattern;
            stMsg = string.Format(stMsg, "VisuElems.library", "3.0.2.1");
            sbCode.AppendLine(string.Format("{{warning '{0}' show_compile}}", stMsg));
            sbCode.AppendLine("{END_IF}");
            return sbCode.ToString();
        }

        #endregion

        #region IIntegratedVisuInputAction Members

        /// <summary>
        /// Needs no preparation; all data comes from the stored configuration when GetVariables and
        /// Execute run.
        /// </summary>
        public void Initialize(IVisualElem visualElem, IVariablePreprocessor variablePreprocessor, Guid guidApplication)
        {
        }

        public _3S.ElreVia.VisuGenerated.IIntegratedVisuInputActionAvailability Available
        {
            get { return _3S.ElreVia.VisuGenerated.IIntegratedVisuInputActionAvailability.Available; }
        }

        public string Message { get { return String.Empty; } }

        /// <summary>
        /// For global mode returns two input variables: index 0 is the name, either the quoted
        /// direct name or the assign expression typed as a standard-length string, and index 1 the
        /// index expression as any integer type. Execute reads them by these positions. Other modes
        /// return null.
        /// </summary>
        public IInputVariable[] GetVariables(IVisualElem visualElem, IVariablePreprocessor variablePreprocessor, Guid guidApplication)
        {
            IInputVariable[] variables = null;
            if (FrameSelectionConfigurationType.Globally == _type)
            {
                variables = new IInputVariable[2];
                string stExpression = null;
                if (this._globalSelection.assignType == AssignType.Directly)
                {
                    stExpression = string.Format("'{0}'", this._globalSelection.stAssignDirectly);
                }
                else
                    stExpression = this._globalSelection.stAssignExpression;

                variables[0] = new InputVariable(stExpression, InputVariableType.StdLengthStringType, variablePreprocessor);
                variables[1] = new InputVariable(this._globalSelection.stIndexExpression, InputVariableType.AnyIntType, variablePreprocessor);
            }
            return variables;
        }

        public bool FinalCheckHasErrors(IInputVariable[] variables, IVariablePreprocessor variablePreprocessor)
        {
            return false;
        }

        /// <summary>
        /// Carries out the action in an integrated visualization. Local and step-local modes need a
        /// visualization that gives access to its frame instances and throw if it does not or if
        /// the frame is missing. Global mode reads the evaluated name and index from the variables
        /// built by GetVariables and asks the frame manager to switch.
        /// </summary>
        public void Execute(IIntegratedVisuInputActionExecuteArguments arguments, IInputVariable[] variables, IVariablePreprocessor variablePreprocessor, IIntegratedVisuOnlineManager onlineManager)
        {
            if (FrameSelectionConfigurationType.Locally == this._type || this._type == FrameSelectionConfigurationType.StepLocally)
            {
                if (arguments.Visualisation is IVisualisationIECFrameAccess)
                {
                    IVisualisationIECFrameAccess frameAccess = (IVisualisationIECFrameAccess)arguments.Visualisation;
                    IFrameElementBase frameInstanceBase;
                    if (FrameSelectionConfigurationType.Locally == this._type)
                    {
                        frameInstanceBase = frameAccess.FindFrameInstance(this._selection.guidFrameElement);
                    }
                    else
                    {
                        frameInstanceBase = frameAccess.FindFrameInstance(this._selectionStep.FrameElement);
                    }
                    if (frameInstanceBase == null)
                    {
                        throw new IntegratedVisuInputActionException(Strings.FrameNotFound_Error);
                    }

                    if (FrameSelectionConfigurationType.Locally == this._type)
                    {
                        // Local mode sets the fixed index directly; the stored index is narrowed
                        // to short.
                        frameInstanceBase.SetVisuIndex(arguments.ClientData, (short)this._selection.selectedindex, arguments.GeneratedVisualizationInstance.GlobalContext);
                    }
                    else if (Utilities.GetCurrentVisuElemBaseVersion() >= new Version(3, 5, 14, 0))
                    {
                        IFrameElement frameElement = frameInstanceBase as IFrameElement;
                        if (frameElement != null)
                        {
                            short selectedIndex = frameElement.GetVisuIndex(arguments.ClientData, arguments.GeneratedVisualizationInstance.GlobalContext);
                            short visuCount = frameElement.__getVisualizationCount(arguments.GeneratedVisualizationInstance.GlobalContext);
                            switch (this._selectionStep.SelectedAction)
                            {
                                case EStepLocalFrameSelectionAction.SwitchToNextVisu:
                                    // Same clamping as the generated Structured Text: with a count
                                    // of 4, index 3 or -1 become 3, and index 1 becomes 2; for
                                    // Previous, index 0 or 5 become 0.
                                    selectedIndex = selectedIndex >= 0 && selectedIndex < visuCount - 1 ? ++selectedIndex : (short)(visuCount - 1);
                                    break;
                                case EStepLocalFrameSelectionAction.SwitchToPreviousVisu:
                                    selectedIndex = selectedIndex > 0 && selectedIndex < visuCount ? --selectedIndex : (short)0;
                                    break;
                                case EStepLocalFrameSelectionAction.SwitchToFirstVisu:
                                    selectedIndex = (short)0;
                                    break;
                                case EStepLocalFrameSelectionAction.SwitchToLastVisu:
                                    selectedIndex = (short)(visuCount - 1);
                                    break;
                            }
                            frameElement.SetVisuIndex(arguments.ClientData, selectedIndex, arguments.GeneratedVisualizationInstance.GlobalContext);
                        }
                    }
                    else
                    {
                        throw new IntegratedVisuInputActionException(Strings.NoCorrectLibVersion_Error);
                    }
                }
                else
                {
                    throw new IntegratedVisuInputActionException(Strings.NoIVisualisationIECFrameAccess_Error);
                }
            }
            else
            {
                IGlobalContext context = arguments.GeneratedVisualizationInstance.GlobalContext;
                IFrameManagerBase frameManagerBase = arguments.GeneratedVisualizationInstance.VisuManager.GetFrameManagerBase(context);
                string stRef = (string)variables[0].OnlineVarRef.Value;
                // The index value is converted to Int16; a value outside that range makes Convert
                // throw.
                short nIndex = Convert.ToInt16(variables[1].OnlineVarRef.Value);
                frameManagerBase.SwitchToVisu(stRef, arguments.ClientData, nIndex, context);
            }
        }
        #endregion

        #region IInputAction2 Members

        /// <summary>
        /// Fills the editor control from this action. It lists only the frame elements of the
        /// owning visualization, for both the local and step-local pickers, and throws if the
        /// control is not a FrameSelectionControl or the visualization cannot be found.
        /// InitializeIntellisense runs last, after the calling object is set.
        /// </summary>
        public void Load(Control control, int nProjectHandle, Guid gdOwningObject, IVisualElem elem)
        {
            if (control == null)
                throw new ArgumentNullException("control");

            if (!(control is FrameSelectionControl))
                throw new ArgumentException("control");

            IEnumerable enumerable = GetElementsByObjectGuid(gdOwningObject);
            List<IVisualElem> elements = new List<IVisualElem>();
            foreach (IVisualElem elem2 in enumerable)
            {
                if (elem2.IsFrame)
                    elements.Add(elem2);
            }

            FrameSelectionControl ctrl = (FrameSelectionControl)control;
            ctrl.LocalSelection.FrameElements = elements.ToArray();
            ctrl.LocalSelection.Selection = _selection;
            ctrl.StepLocalSelection.FrameElements = elements.ToArray();
            ctrl.StepLocalSelection.Selection = _selectionStep;

            ctrl.GlobalSelection.AssignDirectlyValue = _globalSelection.stAssignDirectly;
            ctrl.GlobalSelection.AssignExpressionValue = _globalSelection.stAssignExpression;
            ctrl.GlobalSelection.AssignIndexValue = _globalSelection.stIndexExpression;
            ctrl.GlobalSelection.AssignType = _globalSelection.assignType;


            ctrl.ConfigurationType = this._type;
            ctrl.CallingObject = gdOwningObject;

            ctrl.InitializeIntellisense(nProjectHandle, gdOwningObject);
        }

        #endregion

        #region IInputAction3 Members

        /// <summary>
        /// The action does not need the element's instance; code reaches the frame through the
        /// parent visualization pointer or the frame manager.
        /// </summary>
        public bool RequiresElementInstance
        {
            get { return false; }
        }

        #endregion

        #region Localization

        public string LocalizedName
        {
            get { return Strings.FrameSelectionInput_Name; }
        }

        #endregion

        #region IInputActionHasDeclaration3 Members

        /// <summary>
        /// Returns the variables the generated code uses, in slot order: local mode one pointer to
        /// the owning visualization's function block, step-local mode that pointer plus an INT for
        /// the index, and any other mode one variable of the frame manager interface type. If the
        /// owning object cannot be found, the pointer type falls back to POINTER TO BYTE.
        /// </summary>
        public IVariableToDeclare[] GetVariablesToDeclare(int nProjectHandle, Guid gdOwningObject, IVisualElem optionalElem)
        {
            if (this._type == FrameSelectionConfigurationType.Locally)
            {
                IMetaObjectStub objStub = Utilities.FindMetaObjectStubInAllProjects(gdOwningObject);
                string stVarType = string.Format("POINTER TO {0}", objStub != null ? objStub.Name + Constants.VISU_FB_EXTENSION : "BYTE");
                return new IVariableToDeclare[] { new InputVariableToDeclare(stVarType) };
            }
            else if (this._type == FrameSelectionConfigurationType.StepLocally)
            {
                IMetaObjectStub objStub = Utilities.FindMetaObjectStubInAllProjects(gdOwningObject);
                string stVarType = string.Format("POINTER TO {0}", objStub != null ? objStub.Name + Constants.VISU_FB_EXTENSION : "BYTE");
                return new IVariableToDeclare[] { new InputVariableToDeclare(stVarType), new InputVariableToDeclare("INT") };
            }
            else
            {
                ILibraryIdentifiers libraryIdentifiers = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
                Debug.Assert(libraryIdentifiers != null);
                return new IVariableToDeclare[] { new InputVariableToDeclare(libraryIdentifiers.IFrameManager) };
            }
        }

        #endregion

        #region Web Visualization Support

        /// <summary>
        /// Describes the action for web visualization as XML: always the configuration type, then
        /// for global mode the name and index as RPN elements, and for local mode the frame GUID
        /// and index. Step-local mode writes only the type. The method returns null.
        /// </summary>
        public ICollection<string> AppendConfigurationXmlSnippet(IVisualElem visualElem, IWebVisualizationXmlGenerator xmlGenerator, XmlTextWriter xmlwriter)
        {
            xmlwriter.WriteElementString("ConfigurationType", this._type.ToString());
            if (FrameSelectionConfigurationType.Globally == _type)
            {
                string stExpressionRef = null;
                if (this._globalSelection.assignType == AssignType.Directly)
                {
                    stExpressionRef = string.Format("'{0}'", this._globalSelection.stAssignDirectly);
                }
                else
                {
                    stExpressionRef = this._globalSelection.stAssignExpression;
                    // Only a name given as an expression is normalized by generators that support
                    // it; a direct name is already a quoted literal.
                    var ngtor = xmlGenerator as IWebVisualizationXmlGenerator2;
                    if (ngtor != null)
                       stExpressionRef = ngtor.AddNormalizedComplexVariable(stExpressionRef);
                }

                AppendRpn(xmlGenerator, xmlwriter, "Assign", stExpressionRef);
                AppendRpn(xmlGenerator, xmlwriter, "Index", this._globalSelection.stIndexExpression);
            }
            else if (FrameSelectionConfigurationType.Locally == this._type)
            {
                xmlwriter.WriteElementString("FrameElement", this._selection.guidFrameElement.ToString());
                xmlwriter.WriteElementString("Index", XmlConvert.ToString(this._selection.selectedindex));
            }
            return null;
        }

        /// <summary>
        /// Writes the expression in reverse Polish form under the given tag; a null or empty
        /// expression writes no element at all.
        /// </summary>
        private void AppendRpn(IWebVisualizationXmlGenerator xmlGenerator, XmlTextWriter xmlwriter, string stTag, string stExpression)
        {
            if (!string.IsNullOrEmpty(stExpression))
            {
                xmlwriter.WriteStartElement(stTag);
                foreach (IXmlSnippet snippet in xmlGenerator.GetRPN(stExpression))
                {
                    snippet.AppendXmlSnippet(xmlwriter);
                }
                xmlwriter.WriteEndElement();
            }
        }

        #endregion


        #region InputAction Feature with new Interface

        /// <summary>
        /// Offers the global assign and index expressions for editing as snippets, tagged with
        /// their ConfigurationEntry values 1 and 2, which SetSnippetValue maps back. Other modes
        /// expose no snippets.
        /// </summary>
        public IEnumerable<IInputCodeSnippet> STSnippets
        {
            get
            {
                if (FrameSelectionConfigurationType.Globally == _type)
                {
                    return new IInputCodeSnippet[]{
                    new InputCodeSnippet(this._globalSelection.AssignExpression, (byte)ConfigurationEntry.AssignExpression, false),
                    new InputCodeSnippet(this._globalSelection.IndexExpression, (byte)ConfigurationEntry.AssignIndex, false)};
                }
                return new IInputCodeSnippet[0];
            }
        }

        /// <summary>
        /// Stores an edited snippet into the expression named by its tag; only tags 1 and 2 are
        /// accepted in global mode, and every other case returns false.
        /// </summary>
        public bool SetSnippetValue(string stSnippet, byte btTag)
        {
            if (FrameSelectionConfigurationType.Globally == _type)
            {
                switch ((ConfigurationEntry)(long)(ulong)btTag)
                {
                    case ConfigurationEntry.AssignExpression:
                        this._globalSelection.AssignExpression = stSnippet;
                        return true;

                    case ConfigurationEntry.AssignIndex:
                        this._globalSelection.IndexExpression = stSnippet;
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Applies a rename to the global expression that the node's position names; this happens
        /// only in global mode when the global assign type is Name. The returned flag tells whether
        /// the text changed.
        /// </summary>
        public bool Rename(IRefactoringRenameOperation renameOperation, ICrossReferenceNode node)
        {
            bool changed = false;
            if (FrameSelectionConfigurationType.Globally == _type)
            {
                GlobalAssignType type = this._globalSelection.Type;
                if (type == GlobalAssignType.Name)
                {
                    switch ((ConfigurationEntry)(node.Position & 0x3FL))
                    {
                        case ConfigurationEntry.AssignExpression:
                            this._globalSelection.AssignExpression = Utilities.Replace(this._globalSelection.AssignExpression, renameOperation, node, out changed);
                            break;

                        case ConfigurationEntry.AssignIndex:
                            this._globalSelection.IndexExpression = Utilities.Replace(this._globalSelection.IndexExpression, renameOperation, node, out changed);
                            break;
                    }
                }
            }
            return changed;
        }

        /// <summary>
        /// Runs the standard refactoring on the expression that the node's position names, under
        /// the same mode and assign-type conditions as Rename. Empty expressions are skipped, and
        /// the field is written back only when the helper reports a change.
        /// </summary>
        public bool Refactor(_3S.ElreVia.Refactoring.IRefactoringHelper3 refactoringHelper3, RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, Guid objectGuid, ICrossReferenceNode node)
        {
            bool changed = false;
            if (FrameSelectionConfigurationType.Globally == _type)
            {
                GlobalAssignType type = this._globalSelection.Type;
                if (type == GlobalAssignType.Name)
                {
                    string expressionRef = null;
                    switch ((ConfigurationEntry)(node.Position & 0x3FL))
                    {
                        case ConfigurationEntry.AssignExpression:
                            if (!string.IsNullOrEmpty(this._globalSelection.AssignExpression))
                            {
                                expressionRef = this._globalSelection.AssignExpression;
                                changed = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, node.Position, ref expressionRef);
                                if (changed)
                                {
                                    this._globalSelection.AssignExpression = expressionRef;
                                }
                            }
                            break;

                        case ConfigurationEntry.AssignIndex:
                            if (!string.IsNullOrEmpty(this._globalSelection.IndexExpression))
                            {
                                expressionRef = this._globalSelection.IndexExpression;
                                changed = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, node.Position, ref expressionRef);
                                if (changed)
                                {
                                    this._globalSelection.IndexExpression = expressionRef;
                                }
                            }
                            break;
                    }
                }
            }
            return changed;
        }

        /// <summary>
        /// Returns text for a search hit. With zero length it returns the whole assign expression,
        /// or the index expression if the assign expression is empty, ignoring the position.
        /// Otherwise the low six bits of the position pick the field and the substring at the
        /// offset is returned; for example offset 2 and length 3 in "nIdx+1" give "dx+".
        /// </summary>
        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            long position;
            short offset;
            PositionHelper.SplitPosition(nPosition, out position, out offset);

            int nInstruction = (int)(position & 0x3F);
            string stRep = string.Empty;
            if (nLength == 0)
            {
                stRep = this._globalSelection.stAssignExpression;
                if (stRep == string.Empty)
                    stRep = this._globalSelection.stIndexExpression;
            }
            else
            {
                switch ((ConfigurationEntry)nInstruction)
                {
                    case ConfigurationEntry.AssignDirectly:
                        stRep = this._globalSelection.stAssignDirectly;
                        break;
                    case ConfigurationEntry.AssignExpression:
                        stRep = this._globalSelection.stAssignExpression;
                        break;
                    case ConfigurationEntry.AssignIndex:
                        stRep = this._globalSelection.stIndexExpression;
                        break;
                }
            }

            if (nLength != 0)
                stRep = stRep.Substring(offset, nLength);
            
            return stRep;
        }
        #endregion

    }
}
