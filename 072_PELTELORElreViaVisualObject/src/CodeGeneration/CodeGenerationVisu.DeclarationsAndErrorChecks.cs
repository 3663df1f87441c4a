using _3S.ElreVia.VisualObject;
using _3S.ElreVia.VisualElem;
using System.Collections.Generic;
using System.Diagnostics;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    #region class CodeGenerationVisu

    /// <summary>Visualization code generator.</summary>
    internal partial class CodeGenerationVisu
    {
        ///<summary>Declares all variables used by the codegen besides way element instances.</summary>
        private void AddCodegenInternalVariables(bool isDialog)
        {
            // A single UniqueSignatureVariables instance handles every name reserved in this
            // method. Each GetUniqueVarname result, not the requested base, is stored in
            // _variables and declared. Code elsewhere must therefore read the actual name back
            // from _variables instead of using the literal.
            var uniqueSignatureVariables = new UniqueSignatureVariables(_context.IdentifierGenerator, _context.VisualObject.MetaObject.Name);

            _variables.ClientDataVar = uniqueSignatureVariables.GetUniqueVarname("_pCurrentClientData");
            // The pointer is typed to the context's client data struct. GenerateRepaintHandling
            // dereferences it to reach AdditionalElementsData.
            _visuFb.DeclareVariable(VarInfo.Create(_variables.ClientDataVar, "POINTER TO " + _context.Identifiers.VisuStructClientData));

            _variables.BackgroundClientIndexVar = uniqueSignatureVariables.GetUniqueVarname("_iBackgroundVarClientIndex");
            // The initial -1 is the value GenerateRepaintHandling compares against (-1L) before
            // indexing the additional-data array. If this start value changes, that comparison
            // must change with it.
            _visuFb.DeclareVariable(VarInfo.Create(_variables.BackgroundClientIndexVar, "DINT", "-1"));

            _variables.LastFoundVersionVar = uniqueSignatureVariables.GetUniqueVarname("_uiLastFoundVersion");
            _visuFb.DeclareVariable(VarInfo.Create(_variables.LastFoundVersionVar, "UDINT"));

            _variables.InitializationVar = uniqueSignatureVariables.GetUniqueVarname("_bToInitialize");
            // It starts TRUE, so the block counts as still needing initialization until generated
            // code clears it.
            _visuFb.DeclareVariable(VarInfo.Create(_variables.InitializationVar, "BOOL", "TRUE"));

            _variables.ParentVisuVar = uniqueSignatureVariables.GetUniqueVarname("_visParent");
            _visuFb.DeclareVariable(VarInfo.Create(_variables.ParentVisuVar, _context.Identifiers.Interfaces.IVisualization));

            // Unlike the other members, "GenInp" gets a fixed name and does not go through the
            // unique-name generator. Its type is the input FB name derived from the visual
            // object's name.
            _visuFb.DeclareVariable(VarInfo.Create("GenInp", Common.GetVisuInputFbName(_context.VisualObject.MetaObject.Name)));

            _variables.NamespaceVar = uniqueSignatureVariables.GetUniqueVarname("_stNamespace");
            var nmsVar = VarInfo.Create(_variables.NamespaceVar, "STRING");
            // The init_namespace attribute is attached before declaration. Under the GE_V35_16
            // flag the variable is also marked INTERNALVAR.
            nmsVar.AddAttribute("init_namespace");
            if (CompilerVersions.GE_V35_16)
            {
                nmsVar.vartype = Operator.INTERNALVAR; // mark as internal variable, to establish a pragma region
            }
            _visuFb.DeclareVariable(nmsVar);

            // Only the name is reserved here; this method declares no variable for it.
            _variables.FramesCountArrayVar = uniqueSignatureVariables.GetUniqueVarname("_maxFrameChildren");


            _variables.InterfaceVar_IVisualElement = uniqueSignatureVariables.GetUniqueVarname("_itfVisualElem");
            _visuFb.DeclareVariable(VarInfo.Create(_variables.InterfaceVar_IVisualElement, _context.Identifiers.Interfaces.IVisualElement));

            _variables.InterfaceVar_IVisualization = uniqueSignatureVariables.GetUniqueVarname("_itfVisualization");
            _visuFb.DeclareVariable(VarInfo.Create(_variables.InterfaceVar_IVisualization,_context.Identifiers.Interfaces.IVisualization));

            // The dialog interface name is assigned and declared only for dialogs. Any code
            // reading _variables.InterfaceVar_IVisualizationDialog gets nothing from this method
            // otherwise.
            if (isDialog)
            {
                _variables.InterfaceVar_IVisualizationDialog = uniqueSignatureVariables.GetUniqueVarname("_itfVisualizationDialog");
                _visuFb.DeclareVariable(VarInfo.Create(_variables.InterfaceVar_IVisualizationDialog,_context.Identifiers.Interfaces.IVisualizationDialog));
            }

            _variables.VisuFlagsInternal = uniqueSignatureVariables.GetUniqueVarname("_uiVisuFlagsInternal");
            _visuFb.DeclareVariable(VarInfo.Create(_variables.VisuFlagsInternal, "UDINT"));

            // The frame index names are reserved only under GE_V35_3. The start and end indices
            // also need an element base of at least 3.5.14.0. GE_V35_16 decides where they go: as
            // locals of Update when set, otherwise as members of the block.
            if (CompilerVersions.GE_V35_3)
            {
                _variables.FrameVisuIndex = uniqueSignatureVariables.GetUniqueVarname("_iFrameVisuIndex");

                if (Utilities.GetCurrentVisuElemBaseVersion() >= new System.Version(3, 5, 14, 0))
                {
                    _variables.FrameVisuStartIndex = uniqueSignatureVariables.GetUniqueVarname("_iFrameVisuStartIndex");
                    _variables.FrameVisuEndIndex = uniqueSignatureVariables.GetUniqueVarname("_iFrameVisuEndIndex");

                    if (CompilerVersions.GE_V35_16)
                    {
                        // move InitialFrame* variables to Update, because they are only in use there and the compiler VERY sloowly does not guarantee the usage in complex expressions
                        _visuFb.GetMethod("Update").DeclareVariable(VarInfo.Create(_variables.FrameVisuStartIndex, "INT"));
                        _visuFb.GetMethod("Update").DeclareVariable(VarInfo.Create(_variables.FrameVisuEndIndex, "INT"));
                    }
                    else
                    {
                        _visuFb.DeclareVariable(VarInfo.Create(_variables.FrameVisuStartIndex, "INT"));
                        _visuFb.DeclareVariable(VarInfo.Create(_variables.FrameVisuEndIndex, "INT"));
                    }
                }
                // FrameVisuIndex follows the same placement rule as the start and end indices, but
                // it is reserved whenever the outer compiler flag holds, regardless of the element
                // base version.
                if (CompilerVersions.GE_V35_16)
                {
                    // move InitialFrame* variables to Update, because they are only in use there and the compiler VERY sloowly does not guarantee the usage in complex expressions
                    _visuFb.GetMethod("Update").DeclareVariable(VarInfo.Create(_variables.FrameVisuIndex, "INT"));
                }
                else
                {
                    _visuFb.DeclareVariable(VarInfo.Create(_variables.FrameVisuIndex, "INT"));
                }
            } 
            
            if (CompilerVersions.GE_V35_6_52)
            {
                // add a dummy boolean variable to visualization function block, to trigger download of the fb method even in single-fb transfer
                string varName = string.Format("s_dummyVar_{0}", (uint)_context.VisualObjectVersion);
                VarInfo dummyVar = VarInfo.Create(uniqueSignatureVariables.GetUniqueVarname(varName), "BOOL");
                // It is marked INTERNALVAR like the namespace variable on newer compilers.
                dummyVar.vartype = Operator.INTERNALVAR;
                _visuFb.DeclareVariable(dummyVar);
            }

            // Static shape variables need both the compiler flag and the visualization profile
            // flag; if either is missing they are skipped.
            if (CompilerVersions.GE_V35_8 && VisualizationProfileVersions.GE_V35_8)
            {
                AddStaticShapeVariables(isDialog);
            }

            if (CompilerVersions.GE_V35_15)
            {
                // The name is assigned and declared only under GE_V35_15; otherwise
                // _variables.UpdateCalledVar is not set by this method.
                _variables.UpdateCalledVar = uniqueSignatureVariables.GetUniqueVarname("_xUpdateCalled");
                _visuFb.DeclareVariable(VarInfo.Create(_variables.UpdateCalledVar, "BOOL"));

            }

            // The missing-init constants are declared last, after every codegen member above.
            DeclareMissingInitVariables();

        }

        private void DeclareMissingInitVariables()
        {
            // Without a frame interface configuration there are no nodes to inspect, so no
            // constants are declared.
            IHierarchicalProperties interfaceConfiguration = _context.VisualObject.FrameInterfaceConfiguration;
            if (null == interfaceConfiguration)
                return;

            var helper = new HierarchialNodeHelper(interfaceConfiguration);
            var missingInits = helper.FindIncompleteNodes();
            foreach (var node in missingInits)
            {
                // Each incomplete node yields a constant Bool "__<variable>_missingInit"
                // initialized to 1. For example, a node whose data entry variable is xStart
                // declares __xStart_missingInit. These names bypass the unique-name generator.
                var missingInitVar = "__" + node.DataEntry.Variable + "_missingInit";
                var var = VarInfo.Create(missingInitVar, "Bool", "1");
                var.constant = true;
                _visuFb.DeclareVariable(var);
            }
        }

        #region from former code

        /// <summary>Uses a <see cref="FindDynamicInstancesVisitor"/> to collect all dynamic element instances and the elements with native code.</summary>
        private bool CollectDynamicInstancesAndGroupedElements(FindDynamicInstancesVisitor dynamicInstances, List<System.Guid> ElemsWithRealCoordinatePainting, out List<FlatVisualElementEntry> ListNativeElems )
        {
            Debug.Assert(dynamicInstances != null, "dynamicInstances != null");

            bool bHasNativeElements = false;
            // The out list is created before the loop, so callers get an empty list rather than
            // null when no native elements exist.
            ListNativeElems = new List<FlatVisualElementEntry>();
            foreach (FlatVisualElementEntry entry in _context.AllElementsFlat)
            {
                // Native elements are only collected. They are never visited, never checked for
                // nesting and never added to ElemsWithRealCoordinatePainting.
                if (Utilities.IsNativeElement(entry.Element))
                {
                    bHasNativeElements = true;
                    ListNativeElems.Add(entry);
                    continue;
                }

                // The visitor object is reused for every element, so its per-element state is
                // reset before each visit. Without resetting the flag, one element that paints
                // with real coordinates would also mark every element after it.
                dynamicInstances.CurrentElement = entry.Element;
                dynamicInstances.ElementUsesRealCoordinatesPaintCommands = false;
                var elemDesc = _context.DescriptionTrees.GetTypeNodeTree(entry.Element.Identification);
                Debug.Assert(elemDesc != null, "elemDesc != null");

                IInputConfiguration inputConfiguration = null;
                // Only elements implementing IVisualElem4 supply an input configuration; all
                // others pass null to SetTypeNodeTree.
                var visElem4 = entry.Element as IVisualElem4;
                if (visElem4 != null)
                {
                    inputConfiguration = visElem4.GetInputConfiguration(elemDesc);
                }
                dynamicInstances.SetTypeNodeTree(elemDesc, inputConfiguration);

                // The visit fills UsedDynamicInstances and may set
                // ElementUsesRealCoordinatesPaintCommands, which is read only after nesting is
                // handled.
                elemDesc.Accept(dynamicInstances);
                IVisualElem5 parent;
                IVisualElem[] children;
                // For a nested element, the parent and children are added to the visitor's
                // instance collection after the visit, and AssignNestedElementInfo runs after that
                // registration.
                if (Utilities.IsNestedElement(entry.Element, out parent, out children))
                {
                    dynamicInstances.UsedDynamicInstances.AddNestedElement(parent, children);
                    dynamicInstances.AssignNestedElementInfo();
                }

                if (dynamicInstances.ElementUsesRealCoordinatesPaintCommands)
                {
                    ElemsWithRealCoordinatePainting.Add(entry.Element.Identification);
                }
            }

            // The result is true when at least one native element was found; ListNativeElems keeps
            // them in flattened order.
            return bHasNativeElements;
        }

        /// <summary>Declares all local variables of the visualization FB's and its methods, which are used to store the static data of time-critical elements.</summary>
        private void DeclareElemInstanceArrays()
        {
            // The declarations are whatever _instanceNameHelp has collected at the time of this
            // call.
            _instanceNameHelp.AddDeclarations(_visuFb);
        }

        /// <summary>Returns the name of the struct type holding the dialog interface.</summary>
        private string DialogStructType()
        {
            // The result is the visual object's name followed by
            // Constants.DIALOG_STRUCT_EXTENSION, the type that _pInterface points to.
            return _context.VisualObject.MetaObject.Name + Constants.DIALOG_STRUCT_EXTENSION;
        }

        /// <summary>Declares the variables needed by dialog visualizations.</summary>
        private void AddDialogSpecialVariablesIfNecessary()
        {
            if (Utilities.IsDialogVisualization(_usage))
            {
                // _pInterface is declared only when interface info exists and reports at least one
                // variable. _result is declared for every dialog, and non-dialog usage declares
                // neither.
                if (_context.InterfaceInfo != null && GetNumOfVarsFromInterface() > 0)
                {
                    _visuFb.DeclareVariable(VarInfo.Create("_pInterface", "POINTER TO " + DialogStructType()));
                }
                _visuFb.DeclareVariable(VarInfo.Create("_result", _context.Identifiers.Visu_DialogResult));
            }
        }

        /// <summary>Appends the global error checks to the Initialize method.</summary>
        private void GenerateErrorCode(GlobalErrorChecks globalErrorChecks)
        {
            Debug.Assert(globalErrorChecks != null, "globalErrorChecks != null");
            // AssureImplementation runs before the cast so Initialize has a body, and that body
            // must be an ISequenceStatement. The error statements are appended after whatever
            // Initialize already contains.
            Method initializeMethod = _visuFb.GetMethod("Initialize");
            initializeMethod.AssureImplementation(LMBuilder);
            ((ISequenceStatement)initializeMethod.Implementation).AddStatement(globalErrorChecks.ErrorStatements(LMHelp));
        }

        private void GenerateComplexElementsCode()
        {
            // _complexElemInit also reports its HasErrors and ErrorStatements to
            // ErrorHelper.CheckComplexElemInitializationsErrors.
            _complexElemInit.PutCode(_context);
        }

        public class UserGroupandElement
        {
            public int GroupId;
            public int ElementNo;
            public UserGroupandElement(int iGroup, int iElement)
            {
                GroupId = iGroup;
                ElementNo = iElement;
            }
        }

        private class GroupComparer : IComparer<UserGroupandElement>
        {
            public int Compare(UserGroupandElement x, UserGroupandElement y)
            {
                // Only GroupId is compared, so entries of the same group compare equal whatever
                // their ElementNo. List.Sort is not stable, so their relative order is not kept
                // after sorting.
                return x.GroupId.CompareTo(y.GroupId);
            }
        }

        public class GroupIdAndName
        {
            public int GroupId;
            public string GroupName;
            public GroupIdAndName(int iGroup, string stGroupName)
            {
                GroupId = iGroup;
                GroupName = stGroupName;
            }
        }

        public class GroupIdAndOffset
        {
            public int _iGroupId;
            public int _iOffset;
            public GroupIdAndOffset(int iGroupID, int iOffset)
            {
                _iGroupId = iGroupID;
                _iOffset = iOffset;
            }
        }

        private class SequenceStatementInsertHelper
        {
            private ISequenceStatement _sequenceStatement;
            private int _position;

            public SequenceStatementInsertHelper(ISequenceStatement sequenceStatement, int position)
            {
                _sequenceStatement = sequenceStatement;
                _position = position;
            }

            public void Insert(IStatement statement)
            {
                // The position advances after each insert, so consecutive calls keep their call
                // order. For example, starting at 3, inserting A then B puts A at 3 and B at 4,
                // and the statement formerly at 3 moves to 5.
                _sequenceStatement.InsertStatement(_position++, statement);
            }

            public void Insert(ISequenceStatement sequenceStatement)
            {
                // The nested sequence is flattened: its statements are inserted one by one through
                // the single-statement overload, not as one block.
                foreach (IStatement statement in sequenceStatement.Statements)
                {
                    Insert(statement);
                }
            }
        }

        /// <summary>Helper class to build up error strings for error checking code.</summary>
        private class ErrorHelper
        {
            private CodeGenerationVisu _codeGen;
            private List<IStatement> _errors = new List<IStatement>();

            internal ErrorHelper(CodeGenerationVisu codegen)
            {
                Debug.Assert(codegen != null, "codegen != null");
                _codeGen = codegen;
                // The stateless checks run in the constructor, so a new ErrorHelper already holds
                // their errors. Element-dependent checks such as CheckForDuplicateInstanceNames
                // are called later and append behind them.
                CheckStatelessErrors();
            }
            
            /// <summary>Checks for all errors that can be determined independent of the elements in the visu.</summary>
            private void CheckStatelessErrors()
            {
                // This call order fixes the order of the generated error statements.
                AddUnicodeErrorCheck();
                AddUseOverlayErrorCheck();
                CheckVisuManagerIfNecessary();
                CheckInterfaceErrorsIfNeeded();
                CheckComplexElemInitializationsErrors();
                CheckRequiredVisuProfileForLibCompile();
            }

            private void CheckRequiredVisuProfileForLibCompile()
            {
                if (CompilerVersions.GE_V35_7)   // visuprofile binding was introduced with version 3.4.4.1, 
                {                                // but it is stored in transfer data only for visualizations > SP7
                    var statement = CompilerVersionVisuProfileBinding.GetCompilerVersionBinding(_codeGen._context.Identifiers, _codeGen.LMHelp, _codeGen._context.VisualObject.MetaObject.ObjectGuid);
                    var condition = _codeGen.LMHelp.CreateCheckAllPoolObjectsDefined();
                    _errors.Add(_codeGen.LMBuilder.CreatePragmaIfStatement(null, condition, statement, null));
                }
            }

            /// <summary>Checks for errors which may occure in <see cref="ComplexElementInitialization" />.</summary>
            private void CheckComplexElemInitializationsErrors()
            {
                if (_codeGen._complexElemInit.HasErrors)
                {
                    _errors.Add(_codeGen._complexElemInit.ErrorStatements(_codeGen.LMHelp));
                }
            }

            /// <summary>Checks whether the interface variables contain inconsistent settings.</summary>
            /// <remarks>Procedure declared inline just for demonstration. 
            /// Basically demonstrates how to generate code fragments without visitors and wraper type.</remarks> 
            private void CheckInterfaceErrorsIfNeeded()
            {
                if (_codeGen._context.InterfaceInfo != null && _codeGen._context.InterfaceInfo.Variables != null)
                {
                    var vars = _codeGen._context.InterfaceInfo.Variables;
                    for (int i = 0; i < vars.Length; i++)
                    {
                        VarInfo var = vars[i];

                        // Only variables carrying a ParameterStringOf attribute are checked. An
                        // attribute that is present but empty fails the missing-source rule below.
                        if (var.GetAttributeValue("ParameterStringOf") != null)
                        {
                            var errorList = new List<string>();

                            // Each rule adds its own message independently, so one variable can
                            // collect up to three errors before the source lookup.
                            if (var.vartype != Operator.INPUT)
                            {
                                errorList.Add(string.Format(Strings.ParameterStringOfOnlyOnInputs_Error_Pattern, "ParameterStringOf"));
                            }

                            // The type test is a prefix match on the trimmed, upper-cased type.
                            // For example, "string(80)" passes, while "WSTRING" fails because it
                            // does not start with STRING.
                            if (!var.type.Trim().ToUpperInvariant().StartsWith("STRING"))
                            {
                                errorList.Add(string.Format(Strings.ParameterStringOfOnlyOnStrings_Error_Pattern, "ParameterStringOf"));
                            }

                            var stSrcVarName = var.GetAttributeValue("ParameterStringOf");
                            if (string.IsNullOrEmpty(stSrcVarName))
                            {
                                errorList.Add(string.Format(Strings.ParameterStringOfMissingSource_Error_Pattern, "ParameterStringOf"));
                            }

                            // The source lookup runs only when every earlier rule passed, which
                            // guarantees stSrcVarName is non-empty there.
                            if (errorList.Count == 0)
                            {
                                Debug.Assert(!string.IsNullOrEmpty(stSrcVarName));
                                bool found = false;
                                for (int n = 0; n < vars.Length; n++)
                                {
                                    VarInfo var2 = vars[n];
                                    // Both comparisons ignore case, and the variable itself is
                                    // excluded. An attribute naming its own variable therefore
                                    // reports the source as missing.
                                    if (string.Compare(var2.name, var.name, System.StringComparison.OrdinalIgnoreCase) != 0
                                        &&
                                    string.Compare(var2.name, stSrcVarName, System.StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        found = true;
                                        break;
                                    }
                                }
                                if (!found)
                                {
                                    errorList.Add(string.Format(Strings.ParameterStringOfMissingSourceVar_Error_Pattern, stSrcVarName, "ParameterStringOf"));
                                }
                            }
                            
                            if (errorList.Count > 0)
                            {
                                foreach (var msgstr in errorList) //errors
                                {                   
                                    // Every collected message becomes a separate error statement
                                    // carrying the checked variable's source position.
                                    _errors.Add(_codeGen._context.LMHelp.CreateMessageStatement(msgstr, Severity.Error, var.sourceposition, true));
                                }
                            }
                        }  
                    }
                }
            }

            ///<summary> Checks if an visualmanager is needed and warns if it is missing.</summary>
            private void CheckVisuManagerIfNecessary()
            {
                // Only objects with a non-empty parent object guid get this check. The error is
                // raised at compile time when g_LinMemManInit is not defined.
                if (_codeGen._context.VisualObject.MetaObject.ParentObjectGuid != System.Guid.Empty)
                {
                    IStatement messageStatement = _codeGen.LMHelp.CreateMessageStatement(Strings.VisualManagerMissing, Severity.Error, true);

                    IExpression expression = _codeGen.LMBuilder.CreateDefinedExpression(null,
                        _codeGen.LMBuilder.CreateVariableReference(null, _codeGen.LMHelp.CreateVarExpr("g_LinMemManInit")));

                    expression = _codeGen.LMBuilder.CreatePragmaOperatorExpression(null, Operator.NOT, expression);

                    IStatement statement = _codeGen.LMBuilder.CreatePragmaIfStatement(null, expression,
                        _codeGen.LMHelp.CreateSequenceStatement(new IStatement[]{messageStatement}));

                    _errors.Add(statement);
                }
            }

            private void AddUnicodeErrorCheck()
            {
                string unicodeMessageText;

                // The message text depends on GE_V35_14, but the check itself is emitted on every
                // compiler.
                unicodeMessageText = CompilerVersions.GE_V35_14 ? Strings.InconsistentUnicodeSettings : Strings.InconsistentUnicodeSettings_BeforeSP14;

                IStatement messageStatement = _codeGen.LMHelp.CreateMessageStatement(unicodeMessageText, Severity.Error, true);

                IExpression expression = _codeGen.LMHelp.CreateCompilerDefineDefined(Utilities.VISU_USEWSTRING);
                if (VisualOptionsWatcher.Singleton.UseUnicodeStrings)
                {
                    expression = _codeGen.LMBuilder.CreatePragmaOperatorExpression(null, Operator.NOT, expression);
                }

                IStatement statement = _codeGen.LMBuilder.CreatePragmaIfStatement(null, expression,
                        _codeGen.LMHelp.CreateSequenceStatement(new IStatement[] { messageStatement }));
                _errors.Add(statement);
            }

            private void AddUseOverlayErrorCheck()
            {
                // This applies the same mismatch test to the overlay option and
                // GENERATE_OVERLAY_VISU, emitted only under GE_V35_14.
                if (CompilerVersions.GE_V35_14)
                {
                    IStatement messageStatement = _codeGen.LMHelp.CreateMessageStatement(Strings.InconsistentUseOverlaySettings, Severity.Error, true);

                    IExpression expression = _codeGen.LMHelp.CreateCompilerDefineDefined(Utilities.GENERATE_OVERLAY_VISU);
                    if (VisualOptionsWatcher.Singleton.UseOverlay)
                    {
                        expression = _codeGen.LMBuilder.CreatePragmaOperatorExpression(null, Operator.NOT, expression);
                    }

                    IStatement statement = _codeGen.LMBuilder.CreatePragmaIfStatement(null, expression,
                        _codeGen.LMHelp.CreateSequenceStatement(new[] { messageStatement }));
                    _errors.Add(statement);
                }
            }

            /// <summary>Add errors for non unique instance paths.</summary>
            internal void CheckForDuplicateInstanceNames()
            {
                // This runs separately from the constructor, so duplicate-name messages land after
                // all stateless errors.
                if (_codeGen._instanceNameHelp.HasErrors)
                {
                    foreach(IStatement statement in _codeGen._instanceNameHelp.ErrorMessages)
                        _errors.Add(statement);
                }
            }

            /// <summary> Returns a statement implementing all previously checked errors.</summary>
            internal ISequenceStatement2 GetErrorMessages()
            {
                // The collected list is wrapped as it stands; with no errors the result is an
                // empty sequence.
                return _codeGen.LMBuilder.CreateSequenceStatement(null,_errors);
            }
        }

        /// <summary>Shortcut wrapper class to generate `SetVisuFlagsInternal`.</summary>
        private class SetVisuFlagsInternalHelper
        {
            private readonly CodeGenerationVisu _codeGen;
            private readonly Method _method;
            private const string BoolPointer = "pBool";

            private readonly IExpression _param1;
            private readonly IExpression _param2;

            public SetVisuFlagsInternalHelper(CodeGenerationVisu codeGen, Method method)
            {
                Debug.Assert(codeGen != null, "codeGen != null");
                Debug.Assert(method != null, "method != null");
                _codeGen = codeGen;
                _method = method;
                // The generated method's first two input arguments become the flag and value used
                // by both the repaint handling and the forwarding calls.
                _param1 = _codeGen.GetNthInputArgument(method, 0);
                Debug.Assert(_param1 != null, "_param1 != null");
                _param2 = _codeGen.GetNthInputArgument(method, 1);
                Debug.Assert(_param2 != null, "_param2 != null");
            }

            internal IStatement GetResult()
            {
                var resultSequence = _codeGen._context.LMHelp.CreateSequenceStatement();
                // Repaint handling comes first, so this block's own flag is written before any
                // frame receives the forwarded call.
                resultSequence.AddStatement(GenerateRepaintHandling());
                resultSequence.AddStatement(GenerateForwardToFramesCode());
                return resultSequence;

            }



            private IStatement GenerateForwardToFramesCode()
            {
                // iterate over all frames and call this method in it.
                ISequenceStatement forwardingStatement = _codeGen.LMHelp.CreateSequenceStatement();
                foreach (FlatVisualElementEntry elem in _codeGen._context.AllElementsFlat)
                {
                    // Only frame elements are forwarded to; with no frames the returned sequence
                    // is empty.
                    if (!elem.Element.IsFrame)
                        continue;

                    // Each frame is addressed through its array instance expression from
                    // _instanceNameHelp and receives the same two arguments.
                    IExpression instance = _codeGen._instanceNameHelp.GetArrayInstanceNameExpr(elem.Element.InstanceName);
                    Debug.Assert(instance != null, "instance != null");

                    forwardingStatement.AddStatement(_codeGen.LMHelp.CreateMethodCallStatement(
                        instance, "SetVisuFlagsInternal",
                        new IExpression[] { Param1, Param2 }));
                }
                return forwardingStatement;
            }

            /// <summary>
            /// The assignment of the FullRepaintInProgress to all visuflags follows old VC behaviour as described in #51424,
            /// </summary>
            private IStatement GenerateRepaintHandling()
            {
                // pBool is declared as a local of the method being generated, so the generated
                // code needs no member for it.
                _method.DeclareVariable(VarInfo.Create(BoolPointer, "POINTER TO BOOL"));

                IExpression exprBool = _codeGen.LMHelp.CreateVarExpr(BoolPointer);

                IExpression exprBackGroundIndex = _codeGen.LMHelp.CreateVarExpr(_codeGen._variables.BackgroundClientIndexVar);
                IExpression exprCurClientData = _codeGen.LMHelp.CreateDerefCompo(_codeGen.LMHelp.CreateVarExpr(_codeGen._variables.ClientDataVar), "AdditionalElementsData");
                IExpression exprAdditionalData = _codeGen.LMBuilder.CreateCompoAccessExpression(null, exprCurClientData, _codeGen.LMHelp.CreateVarExpr("pAdditionalData"));
                // The index expression is built inside out: client data pointer, then
                // AdditionalElementsData, then pAdditionalData dereferenced and indexed by the
                // background client index.
                IExpression exprArrayElem = _codeGen.LMBuilder.CreateIndexAccessExpression(null, _codeGen.LMBuilder.CreateDeRefAccessExpression(null, exprAdditionalData), exprBackGroundIndex);

                // pBool := pClientData^.AdditionalElementsData.pAdditionalData^[_BGDataClientIndex];
                IStatement setbool = _codeGen.LMBuilder.CreateAssignmentStatement(null, exprBool, exprArrayElem);

                //if(Param2 <> 0) then
                //   pBool^ := TRUE;
                //else
                // pBool^ := FALSE;
                //end_if;
                                
                IExpression cond2 =
                    _codeGen.LMBuilder.CreateOperatorExpression(null, Operator.EQUAL, Param2,
                                                                _codeGen.LMHelp.Value_0_Literal);

                List<IExpression> list1 = new List<IExpression>();
                list1.Add(cond2);
                list1.Add(_codeGen.LMHelp.Value_TRUE_Literal);
                list1.Add(_codeGen.LMHelp.Value_FALSE_Literal);
                
                // Operator.SELECT takes the condition followed by the two choices. As with IEC
                // SEL, the first choice applies when the condition is FALSE, so Param2 = 0 stores
                // FALSE and any other value stores TRUE; for example, Param2 = 5 stores TRUE.
                IExpression cond1 = _codeGen.LMBuilder.CreateOperatorExpression(null, Operator.SELECT, list1);

                IStatement assignin1 = _codeGen.LMBuilder.CreateAssignmentStatement(null, _codeGen.LMBuilder.CreateDeRefAccessExpression(null, _codeGen.DUP(exprBool)), cond1);
                
                //if(pBool <> NULL) then
                //   pBool^ := param2;
                //endif;
                IExpression cond4 = _codeGen.LMBuilder.CreateOperatorExpression(null, Operator.NOTEQUAL, _codeGen.DUP(exprBool), _codeGen.LMHelp.CreateObjectExpression(_codeGen._context.Identifiers.Null));

                // The pointer is dereferenced only when it is not NULL, so an empty slot in the
                // additional-data array is left untouched.
                IStatement setref = _codeGen.LMBuilder.CreateIfStatement(null, cond4,
                    _codeGen.LMHelp.CreateSequenceStatement(new IStatement[] { assignin1 }));


                //if(_BGDataClientIndex <> -1) then
                //    pBool := pClientData^.AdditionalElementsData.pAdditionalData^[_BGDataClientIndex];
                //    pBool^ := param2;
                // endif

                ISequenceStatement AddBlock =
                    _codeGen.LMHelp.CreateSequenceStatement(
                        new IStatement[] { setbool, setref });

                // -1L matches the initial value of the background index declared in
                // AddCodegenInternalVariables. While the index is still -1, the array is never
                // indexed.
                IExpression cond3 =
                    _codeGen.LMBuilder.CreateOperatorExpression(null, Operator.NOTEQUAL, _codeGen.DUP(exprBackGroundIndex),
                                                                _codeGen.LMBuilder.CreateLiteralExpression(null, -1L));

                IStatement ifCheckChildAddData = _codeGen.LMBuilder.CreateIfStatement(null, cond3, AddBlock);

                // Everything runs only when Param1 equals Visu_Vf_SetFullRepaint. The generated
                // nesting is: flag test, then index test, then pointer load and NULL-guarded
                // write.
                IExpression cond = _codeGen.LMBuilder.CreateOperatorExpression(null, Operator.EQUAL, Param1, _codeGen.LMHelp.CreateObjectExpression(_codeGen._context.Identifiers.Visu_Vf_SetFullRepaint));
                return _codeGen.LMBuilder.CreateIfStatement(null, cond,
                                        _codeGen.LMHelp.CreateSequenceStatement(new IStatement[] { ifCheckChildAddData }));
            }

            private IExpression Param1
            {
                // Each read returns DUP of the stored argument instead of the argument itself, and
                // every use site reads the property anew.
                get { return _codeGen.DUP(_param1); }
            }

            private IExpression Param2
            {
                get { return _codeGen.DUP(_param2); }
            }
        }

        /// <summary>
        /// Some common code fragment used in the element info access code,
        /// bundled together, in order to avoid code duplication.
        /// </summary>
        private partial class ElementInfoHelper
        {
            /// <summary>
            /// The fields hold the generator, target method, update expressions, library
            /// identifiers and parameter expression that the helper's fragments share. The
            /// constants are fixed temporary variable names that do not go through the unique-name
            /// generator.
            /// </summary>
            private readonly CodeGenerationVisu _codeGen;
            private readonly Method _method;
            private readonly IEnumerable<string> _updateExpressions;
            private readonly ILibraryElementInfoIdentifiers _elemInfoIdents;
            private readonly IExpression _paramExpr;
            private const string POINTER_TO_STRING = "pst";
            private const string ITEM_STRING = "tempString";
            private const string BOOL_VAR = "bVar";
            private const string TEMP_STRUCT = "pTempStruct";
            private const string DIALOG_STRUCT_PTR = "pDialogStruct";
        }

        #endregion

        /// <summary>
        /// Both properties read through _context.LMHelp on each access, so the builder and the
        /// helper always come from the same context object.
        /// </summary>
        private ILanguageModelBuilder3 LMBuilder
        {
            get { return _context.LMHelp.Builder; }
        }
        private LanguageModelHelper LMHelp
        {
            get { return _context.LMHelp; }
        }

    }
    #endregion
}
