#region
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.LanguageModelUtilities;
using _3S.ElreVia.LibManObject;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.Host;
using _3S.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using PELTELOR.ElreVia.VisualObject.NativeElement;
// using PELTELOR.ElreVia.VisualObject.VisualizationChecking; // no such namespace: the checks are in PELTELOR.ElreVia.VisualObject
using _3S.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
#endregion

namespace PELTELOR.ElreVia.VisualObject
{
    public partial class VisualManagerObject : GenericObject2, IVisualManagerObject11, IVisualManagerObject10, IVisualManagerObject9, IVisualManagerObject8,
                                       IVisualManagerObject7, IVisualManagerObject6, IVisualManagerObject5, IVisualManagerObject4, IVisualManagerObject3, IVisualManagerObject2, IStructuredLanguageModelProvider
    {
        private bool HasVisuGlobalClientManagerLib(out string stNamespace)
        {
            stNamespace = string.Empty;
            int iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

            // From compiler 3.5.12 on, the library manager under the parent is searched by library
            // name, and its namespace is returned. The search only runs when exactly one manager
            // exists.
            if (CompilerVersions.GE_V35_12)
            {
                var metaObjs = APEnvironment.ObjectManagerUtilities.GetAllObjects(iProjectHandle, typeof(ILibManObject), _metaObject.ParentObjectGuid);
                if (metaObjs != null && metaObjs.Count == 1)
                {
                    ILibManObject libMan = (ILibManObject)metaObjs[0];
                    ILibManItem[] libManItems = libMan.GetAllLibraries(true);
                    bool found = false;
                    int j = 0;
                    while (!found && j < libManItems.Length)
                    {
                        found = "#VisuGlobalClientManager".Equals(libManItems[j].Name);
                        if (!found)
                            j++;
                    }
                    if (found)
                    {
                        int libMgrHandle = APEnvironment.LibraryLoader.GetProjectHandle(libManItems[j].FileReference.GetAbsolutePath(false));
                        stNamespace = ProjectHandleToNamespaceMapping.Singleton.CachedSearcher.GetNamespaceFromProject(iProjectHandle, _metaObject.ParentObjectGuid, libMgrHandle);

                        return true;
                    }
                }
            }
            // Older compilers, or a failed search, fall back to the referenced libraries. This
            // path never sets the namespace, so it stays empty.
            string[] strLibs = APEnvironment.LibraryLoader.GetReferencedLibraries(iProjectHandle, this._metaObject.ParentObjectGuid, null, null, false, true);
            bool overriden = false;
            var resolvedLib = VisualModeHelperUtilities.FindCorrelatingLibIf("VisuGlobalClientManager, 3.5.0.0 (System)", strLibs, out overriden);

            return resolvedLib != null;
        }

        private ISignature GetSignatureFromVisualization(UsedVisualizationVariablesContext context, IMetaObjectStub mosVisu, out IPreCompileContext pcc)
        {
            System.Diagnostics.Debug.Assert(context != null, "context != null");
            System.Diagnostics.Debug.Assert(mosVisu != null, "mosVisu != null");

            // Visualizations from the primary project use the current compile context;
            // visualizations from libraries use the precompile context of their library.
            if (mosVisu.ProjectHandle == APEnvironment.Engine.Projects.PrimaryProject.Handle)
                pcc = context.PCC;
            else
            {
                string libId = APEnvironment.Engine.Projects.GetProjectByHandle(mosVisu.ProjectHandle).Id;
                pcc = APEnvironment.LanguageModelMgr.GetLibraryPrecompileContext(libId);
            }

            if (pcc == null)
                return null;
            return pcc.GetSignature(mosVisu.ObjectGuid);
        }

        private DeclarationInfo TryGetDeclarationInfoFromVisualization(UsedVisualizationVariablesContext context, VarInputVariableInfo varInputInfo)
        {
            System.Diagnostics.Debug.Assert(context != null, "context != null");
            System.Diagnostics.Debug.Assert(varInputInfo != null, "varInputInfo != null");

            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(varInputInfo.Visualization.ProjectHandle, varInputInfo.Visualization.ObjectGuid);
            VisualInterfaceService visuIface = new VisualInterfaceService();
            visuIface.Initialize((IVisualObject)mo.Object, false);
            // Only the root identifier before any member access, index or dereference is matched
            // against the interface of the visualization.
            string mainVarName = varInputInfo.InputVariableName.Split(new char[] { '.', '[', '^' })[0];
            var interfaceVarList = visuIface.GetVariables(GetVariablesRequest.None)
                                            .Where(v => (v.VariableType == Operator.InVar) || (v.VariableType == Operator.GlobalVar))
                                            .Where(v => v.Name.Equals(mainVarName, StringComparison.OrdinalIgnoreCase));
            // No match, or an ambiguous one, returns null so the caller can fall back to a lookup
            // by name.
            if (interfaceVarList.Count() != 1)
                return null;

            IVisualInterfaceVariable interfaceVar = interfaceVarList.First();
            ISignature signDeclaration = this.GetSignatureFromVisualization(context, varInputInfo.Visualization, out IPreCompileContext pccVisu);
            if (signDeclaration == null)
                return null;
            ICompiledType cTypeInput = null;
            if (mainVarName == varInputInfo.InputVariableName)  //The input variable is not a structure member (of form structinOutputs.member)
            {
                cTypeInput = context.LMH.Builder.ParseType(interfaceVar.Type);
            }
            else        // InputVariable is a structure member, need to get the type
            {
                string memberAccess = varInputInfo.InputVariableName.Remove(0, mainVarName.Length); // Remove structure name
                // The member type is found by casting a dummy value to the root type and
                // evaluating the member access in the context of the visualization. For example,
                // __CAST(1, MyStruct).a.b gives the type of .a.b.
                cTypeInput = pccVisu.GetExpressionInfo(Guid.Empty, "__CAST(1, " + interfaceVar.Type + ")" + memberAccess).Type as ICompiledType;
            }
            if (cTypeInput == null)
                return null;

            return new DeclarationInfo(signDeclaration, null, cTypeInput);
        }

        /// <summary>
        /// Try to get the TypeInfo of all declarations with the specified name and the information of where is defined.
        /// The search is in the project library and registered interface.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="stVariableName">The name of variable/function/struct which we need to search the Type definition. </param>
        /// <param name="optVarInputInfo">It has the information of declaration in visualization connected at input variable;
        ///                              it is mandatory for frame-parameters</param>
        /// <returns>if found, it will return type of the declaration and the definition information</returns>
        private DeclarationInfo TryGetDeclarationInfo(UsedVisualizationVariablesContext context, string stVariableName, ref VarInputVariableInfo optVarInputInfo)
        {
            if (optVarInputInfo != null)
            {
                DeclarationInfo declInfoVisu = TryGetDeclarationInfoFromVisualization(context, optVarInputInfo);
                if (declInfoVisu != null)
                    return declInfoVisu;                            // Found declaration in the visualization
                // The reference argument is cleared, so the caller later uses the plain variable
                // name instead of the global access path.
                optVarInputInfo = null;                             // Can't find visualization -> continue with stVariableName
            }

            IIdentifierInfo[] identInfo = context.PCC.GetIdentifierInfo(Guid.Empty, stVariableName);
            // A lookup that finds no identifier, or more than one, gives no result.
            if (identInfo == null || identInfo.Length != 1)
                return null;
            if (identInfo[0].Signature == null || identInfo[0].Type == null)
                return null;

            ICompiledType compiledType = identInfo[0].Type as ICompiledType;
            if (compiledType != null)
                return new DeclarationInfo(identInfo[0].Signature, identInfo[0].Variable, compiledType);

            return null;
        }

        private void CheckForUserdefTypeToRegister(UsedVisualizationVariablesContext context, string stVariableName, VarInputVariableInfo optVarInputInfo)
        {
            DeclarationInfo declInfo = TryGetDeclarationInfo(context, stVariableName, ref optVarInputInfo);
            if (declInfo == null)
                return;

            if (declInfo.OptVariable != null)
            {
                // Constants and REFERENCE TO variables are never registered as user types.
                if (declInfo.OptVariable.GetFlag(VarFlag.Constant) || declInfo.OptVariable.GetFlag(VarFlag.Ref_To))
                    return;
            }
            ISignature signOut;
            ICompiledType t = HandleAlias(context, declInfo.SignDeclarer, declInfo.Type, out signOut);

            string stTypeName = NativeElementTypeGeneratorUtilities.GetQualfiedTypeName(context.PCC, t, signOut);
            if (t.Class == TypeClass.UserDefined || t.Class == TypeClass.Struct || t.Class == TypeClass.Union
                || NativeElementTypeGeneratorHelperBase.IsStringWithNonDefaultLength(stTypeName)        // #bug 29758
                || (t is ISubrangeType))
            {
                // Inside frames the global access path is registered; otherwise the plain variable
                // name is used.
                string stParameterAccess = optVarInputInfo != null ? optVarInputInfo.GlobalParameterAccess : stVariableName;
                context.AddUserDefType(declInfo.SignDeclarer, stTypeName, stParameterAccess);
            }
        }

        /// <summary>
        /// Check if type exist for the current system/libraries
        /// If not found, it means type comes from an alias(defined in another library) -> need to create this alias type
        /// </summary>
        /// <param name="context">Context of Visualization, it has the LanguageModel of libraries</param>
        /// <param name="sig">The current signature in which cType is defined</param>
        /// <param name="cType">The type which we need that exists</param>
        /// <returns>a Type which exists in current system/libraries</returns>
        private static ICompiledType HandleAlias(UsedVisualizationVariablesContext context, ISignature sig, ICompiledType cType, out ISignature signOut)
        {
            signOut = sig;
            IPreCompileContext iPcc = context.PCC;
            // Types declared in a library are resolved in the precompile context of that library.
            if (!string.IsNullOrEmpty(sig.LibraryPath))     // For struct from libraries
                iPcc = APEnvironment.LanguageModelMgr.GetLibraryPrecompileContext(sig.LibraryPath);

            ISignature signUserdef = GetFullyResolvedSignature(iPcc.CreatePrecompileScope(Guid.Empty) as IPrecompileScope2, cType, context.LMH.Builder, out var prType, out var topDoingScope);
            if(signUserdef != null)
            {
                signOut = signUserdef;
            }
            // When nothing resolves, the signature passed in is returned unchanged.
            return prType;
        }

        /// <summary>
        /// Resolve the real <see cref="ISignature"/> for a datatype declaration given a <see cref="TypeClass.UserDefined"/> type.
        /// </summary>
        /// <param name="scope">The scope in which to start resolving. Must not be <c>null</c> for this function to ever succeed.</param>
        /// <param name="type">The type that will get resolved iteratively until the final <see cref="ISignature"/> is found.</param>
        /// <param name="lmBuilder">The builder with which types can be generated from strings.</param>
        /// <param name="resolvedType">The final type. If no <see cref="TypeClass.UserDefined"/> type is found, the initial type is returned and the return value is <c>null</c>.</param>
        /// <param name="originalSignature">The <see cref="ISignature"/> of the datatype (the first in the list since resolving tries to get root). May be <c>null</c> if no <see cref="TypeClass.UserDefined"/> type is involved.</param>
        /// <returns>The root <see cref="ISignature"/> after repeatedly resolving alias. May be <c>null</c> if no <see cref="TypeClass.UserDefined"/> type is involved.</returns>
        public static ISignature GetFullyResolvedSignature(IPrecompileScope2 scope, ICompiledType type, ILanguageModelBuilder lmBuilder, out ICompiledType resolvedType, out ISignature originalSignature)
        {
            HashSet<ISignature> visitedSignatures = null;

            originalSignature = null;
            resolvedType = type as ICompiledType;

            while (true)
            {
                // Any non-user-defined type is reparsed with this builder, so the returned
                // resolved type belongs to the caller's language model even when the result is
                // null.
                if (type != null && type.Class != TypeClass.UserDefined)
                {
                    resolvedType = lmBuilder.ParseType(type.ToString());
                }

                // A null scope can never resolve anything; a null or already concrete type ends
                // the search with no signature.
                if (scope == null || type == null || type.Class != TypeClass.UserDefined) // scope == null: exception, type == null: find success
                {
                    return null;
                }

                var usableType = (IUserdefType2)type;

                ISignature sig = scope.FindSignatureGlobal(usableType.NameExpression);

                if (sig == null) // find fail
                {
                    // #927324: e.g. with Alias INT16 "PSALongA" that overrides an original PSALongA (also INT16, but in another namespace/library)
                    // If the non-Alias PSALongA isn't visible in the same scope as in which INT16 is declared (the Alias), it cannot be resolved
                    return null;
                }

                // Only the first signature found is kept as the original, so after a chain such as
                // A -> B -> C it still points at A.
                originalSignature = originalSignature ?? sig;

                // A signature that is not an alias is the root of the chain. Its original name
                // gives the final type.
                if (!sig.GetFlag(SignatureFlag.Alias))
                {
                    resolvedType = lmBuilder.ParseType(sig.OrgName);
                    return sig;
                }   
                
                visitedSignatures = visitedSignatures ?? new HashSet<ISignature>(); // create if needed

                // A signature met twice means an alias cycle, and an alias with no entries has no
                // type to follow. Both end the resolution with null instead of looping forever.
                if (!visitedSignatures.Add(sig) || sig.All.Length == 0) // #910942: Alias-Cycle. Abort otherwise we would have an infinite loop (stack overflow).
                {
                    return null;
                }
                // Alias-Resolving (E.g. EscapedKeywordAlias -> EscapedKeywordStruct -> SomeSubcomponentStruct -> ... -> ...)
                scope = scope.NewLocalScope(sig) as IPrecompileScope2; // Only gets initialized if type is UserDefined
                // The alias is followed through its first entry, in a scope local to that alias,
                // so names declared beside the alias resolve first.
                type = sig.All[0].Type;
            }
        }

        #region VisualManager Start and CountUsers guard

        private void FillUsedVariables(VisuRegistrationCollection visuRegistrationCollection, VisualConstraintCheckerCache constraintCheckerCache, VisuRegistrationObject visuRegistrationObject, bool bTopLevel, ref UsedVisualizationVariablesContext context)
        {
            IMetaObjectStub visu = APEnvironment.ObjectMgr.GetMetaObjectStub(visuRegistrationObject.ProjectHandle,
                visuRegistrationObject.ObjectGuid);
            if (bTopLevel)
                context.TopLevelVisu = visu;

            FillUsedVariables_Visualizations(constraintCheckerCache, context, visu);
            FillUsedVariables_FrameVisualizations(visuRegistrationCollection, constraintCheckerCache, context, visu);
        }

        private void FillUsedVariables_FrameVisualizations(VisuRegistrationCollection visuRegistrationCollection, VisualConstraintCheckerCache constraintCheckerCache, UsedVisualizationVariablesContext context, IMetaObjectStub mos)
        {
            IFrameVisualizationReferenceInfo[] frameVisualizationReferences = constraintCheckerCache.GetFrameVisualizationReferenceInfoList(mos);
            foreach (IFrameVisualizationReferenceInfo frameVisualizationReferenceInfo in frameVisualizationReferences)
            {
                string stVisuName = frameVisualizationReferenceInfo.VisualizationReference;
                PrependNamespace(ref stVisuName, mos.ProjectHandle, context.AppGuid);
                foreach (VisuRegistrationObject visuRegistrationObject in visuRegistrationCollection.UsedVisus)
                {
                    // PouName always ends in a five-character suffix that reference names lack;
                    // cutting it lets the registration be matched against the frame reference. A
                    // PouName shorter than five characters makes Remove throw.
                    string stPouName = visuRegistrationObject.PouName.Remove(visuRegistrationObject.PouName.Length - 5);

                    if (stPouName == stVisuName)
                    {
                        FillUsedVariables_FrameVisualizations_AddReference(context, frameVisualizationReferenceInfo);
                        // refs to visualization -> check if alreadyVisited
                        if (!context.ReferenceStack.Contains(stPouName) && !AlreadyVisited(stPouName, context))
                        {
                            context.ReferenceStack.Push(stPouName);
                            FillUsedVariables(visuRegistrationCollection, constraintCheckerCache, visuRegistrationObject, false, ref context);
                            context.ReferenceStack.Pop();
                        }
                        // The push done by AddReference is undone here even when recursion was
                        // skipped, so the parameter stack always has the same depth before and
                        // after each frame reference.
                        FillUsedVariables_FrameVisualizations_PopStackAfterAddReference(context, frameVisualizationReferenceInfo);
                        // Only the first registration with a matching name is processed for each
                        // frame reference.
                        break;
                    }
                }
            }
        }

        private static void PrependNamespace(ref string stObject, int iProjectToLookFor, Guid gdSearchingApp)
        {
            string nameSpace = ProjectHandleToNamespaceMapping.Singleton.GetProjectNamespace(iProjectToLookFor, gdSearchingApp);
            if (!string.IsNullOrWhiteSpace(nameSpace))
                stObject = nameSpace + "." + stObject;
        }

        private static void FillUsedVariables_FrameVisualizations_PopStackAfterAddReference(UsedVisualizationVariablesContext context, IFrameVisualizationReferenceInfo frameVisualizationReferenceInfo)
        {
            // Pop entry from stack after we have visited all sub-references, so no mixup with other frame-registrations happens
            if (frameVisualizationReferenceInfo.VisualizationParameters.Any() && context.ParameterStack.Count >= 1)
            {
                context.ParameterStack.Pop();
            }
        }

        private static void FillUsedVariables_FrameVisualizations_AddReference(UsedVisualizationVariablesContext context, IFrameVisualizationReferenceInfo frameVisualizationReferenceInfo)
        {
            // Frame-Variable. We might need to replace some variables in the expression
            if (frameVisualizationReferenceInfo.VisualizationParameters.Count() > 0)
            {
                if (context.ParameterStack.Count >= 1)
                {
                    // top of the list might contain placeholders -> we need to replace it
                    IFrameVisualizationReferenceInfo replacementEntry = FillUsedVariables_FrameVisualizations_UpdateValuesForParameterStack(context, frameVisualizationReferenceInfo);
                    context.ParameterStack.Push(replacementEntry);
                }
                else
                {
                    context.ParameterStack.Push(frameVisualizationReferenceInfo);
                }
            }
        }

        private static IFrameVisualizationReferenceInfo FillUsedVariables_FrameVisualizations_UpdateValuesForParameterStack(UsedVisualizationVariablesContext context, IFrameVisualizationReferenceInfo frameVisualizationReferenceInfo)
        {
            // The stored frame info is cloned so that replacing placeholders does not change the
            // shared reference data.
            IFrameVisualizationReferenceInfo replacementEntry = (IFrameVisualizationReferenceInfo)frameVisualizationReferenceInfo.Clone();
            IFrameVisualizationReferenceInfo vmoFrameVisuInfo = context.ParameterStack.Peek();
           
            foreach (IFrameParameterAssignmentInfo part in replacementEntry.VisualizationParameters)
            {
                foreach (IFrameParameterAssignmentInfo parameterInfoParent in vmoFrameVisuInfo.VisualizationParameters)
                {
                    // The first parent parameter that starts a child value is substituted. Because
                    // matching is by prefix, a parameter that is a prefix of another one can match
                    // first.
                    if (part.Value.Trim().StartsWith(parameterInfoParent.Parameter))
                    {
                        string val = FillUsedVariables_FrameVisualizations_ValueWithoutSpaces(parameterInfoParent);
                        part.Value = part.Value.Replace(parameterInfoParent.Parameter, val);
                        break;
                    }
                }
            }
            return replacementEntry;
        }

        private static string FillUsedVariables_FrameVisualizations_ValueWithoutSpaces(IFrameParameterAssignmentInfo parameterInfoParent)
        {
            string val = parameterInfoParent.Value;
            if (!string.IsNullOrEmpty(val))
            {
                // Each pass removes every space. The loop ends when none are left.
                while (val.Contains(" "))
                {
                    val = val.Replace(" ", "");
                }
            }
            return val;
        }

        /// <summary>
        /// Returns the entire prefix string for a code-generated HTML5 HMI variable.
        /// </summary>
        /// <param name="context">Contains information about which frames are referenced.</param>
        /// <param name="variableInfo">Needed to get access to the variables.</param>
        /// <param name="bIsHtml5Control">Pass false to force returning <c>null</c>.</param>
        /// <param name="stVariableName">The prefix for frame / visu-references. We need the font variable reference Path to the Static Variables.</param>
        /// <param name="optGlobalParameterAccess">Needed for the type-handling of userdef-types.</param>
        private void HandleFramePlaceholderReplacements(UsedVisualizationVariablesContext context, IVisualVariableInfo variableInfo, bool bIsHtml5Control, ref string stVariableName, out string optGlobalParameterAccess)
        {
            string innerVarName = stVariableName;
            stVariableName = FillUsedVariables_Visualizations_ReplaceInterfaceParameterForFullPath(context, variableInfo, stVariableName, out var xReplaced);

            // global access-path to struct - only used for UserDef returns.
            optGlobalParameterAccess = null;

            // Now to the complicated case - frames. We need all interface variables of the visus used to generate a valid absolute path in the string.
            // Frames can be nested to an arbitrary depth. So we are forced to loop until we find no more replacements.
            if (xReplaced && bIsHtml5Control) // Only the replaced parameter-value matches the full path, which is written to the C code!
            {
                StringBuilder optGlobalParameterPath = new StringBuilder();
                // The path starts at the instance of the top-level visualization, then adds one
                // generated frame instance per stack entry, from the outermost frame to the
                // innermost. Example: visu__inst__Main.GEN_Instance_F_3_2.var, where _2 appears
                // only when RefListIndex is not -1.
                optGlobalParameterPath.AppendFormat("visu__inst__{0}.", context.TopLevelVisu.Name);

                var arr = context.ParameterStack.ToArray();
                // Stack.ToArray lists the top first, so walking the indexes downward starts at the
                // outermost frame.
                for (int index = context.ParameterStack.Count - 1; index >= 0; index--)
                {
                    // We can't use Visu/FrameReference here, since we have to set the elemendId dynamically.
                    var frameInfoVisu = arr[index] as FrameVisualizationReferenceInfo;
                    string sIndex = "";
                    if (frameInfoVisu.RefListIndex != -1)
                        sIndex = $"_{frameInfoVisu.RefListIndex}";
                    optGlobalParameterPath.Append($"GEN_Instance_{Utilities.EscapeIdent(frameInfoVisu.VisualizationReference, true)}_{frameInfoVisu.ElementId}{sIndex}.");
                }

                optGlobalParameterPath.Append(innerVarName);
                optGlobalParameterAccess = optGlobalParameterPath.ToString();
            }
        }

        private void FillUsedVariables_Visualizations(VisualConstraintCheckerCache constraintCheckerCache, UsedVisualizationVariablesContext context, IMetaObjectStub mos)
        {
            IEnumerable<IVisualVariableInfo> variableNamesSized = constraintCheckerCache.GetVariableList(mos);

            foreach (IVisualVariableInfo variableInfo in variableNamesSized)
            {
                // Huge task: Create all shortened paths and replace parameters
                // Modify variableName so that it contains the full path for the variables used in frame visus.
                // Parameter-Start: Visu -> InputParameter -> Frame1 Param -> Frame2 Param -> Frame1->Variable
                // Parameter-End  : Visu -> HTML-Variable (full path to variable that might come from multiple visu-frames on some lower level
                string stVariableName = variableInfo.Exprement.ToString(); // we need the original name or the userdef-variables can't be added (renamed -> not existing with this name)
                string stVariableNameForDefaultCase = stVariableName;

                bool bIsHtml5Control = variableInfo.IsHtml5Control;
                string optGlobalParameterAccess = null;
                if (context.ParameterStack.Count >= 1)
                {
                    HandleFramePlaceholderReplacements(context, variableInfo, bIsHtml5Control, ref stVariableNameForDefaultCase, out optGlobalParameterAccess);
                }

                // Handle userdef-types, we might have access parameters not existing in the current lib-context, but in the actual visualization (alias type!) -> need to pass this info
                if (bIsHtml5Control)
                {
                    VarInputVariableInfo varInputInfo = null;
                    // A global access path exists only after a frame replacement. It is passed
                    // along so the type can be looked up in the declaring visualization.
                    if (optGlobalParameterAccess != null)
                        varInputInfo = new VarInputVariableInfo(mos, stVariableName, optGlobalParameterAccess);
                    CheckForUserdefTypeToRegister(context, stVariableNameForDefaultCase, varInputInfo);
                }

                // Keys are the full paths after frame parameters are replaced. The first
                // occurrence stores its factor.
                if (!context.AllVariables.ContainsKey(stVariableNameForDefaultCase))
                {
                    context.AllVariables.Add(stVariableNameForDefaultCase, variableInfo.Factor);
                }
                else
                {
                    // #11147: GVLs of different Visualizations could have the same name for different variables and have the same
                    // full absolute path using frame visus
                    // This happens, since we count the variable multiple times (since we take the absolute path to normalize it
                    // Abs: VMO.Paren.Path.FRAME_VISU_X.LocalVarName
                    if (variableInfo.Factor != 1)
                        context.AllVariables[stVariableNameForDefaultCase] = Math.Max((int)context.AllVariables[stVariableNameForDefaultCase], variableInfo.Factor);
                }
            }
        }

        private static string FillUsedVariables_Visualizations_ReplaceInterfaceParameterForFullPath(UsedVisualizationVariablesContext context, IVisualVariableInfo variableInfo, string stVariableName, out bool xReplaced)
        {
            xReplaced = false;
            // Callers make sure the stack is not empty. Only parameters that start the trimmed
            // expression are tried.
            IFrameVisualizationReferenceInfo frameInfoVmo = context.ParameterStack.Peek() as FrameVisualizationReferenceInfo;
            foreach (IFrameParameterAssignmentInfo parameterInfo in frameInfoVmo.VisualizationParameters)
            {
                if (!stVariableName.Trim().StartsWith(parameterInfo.Parameter))
                {
                    continue;
                }
                try
                {
                    ExprementPlaceholderReplacer replacer = new ExprementPlaceholderReplacer(parameterInfo);
                    replacer.ReplacePlaceholders(variableInfo.Exprement);
                    stVariableName = replacer.Result;
                    xReplaced = true;
                    // Only the first matching parameter is applied.
                    break; // We can't have multiple interface parameters with the same value
                }
                catch
                {
                    xReplaced = false;
                    break;
                }
            }

            return stVariableName;
        }

        private bool AlreadyVisited(string stPouName, UsedVisualizationVariablesContext context)
        {
            // The key is the POU name plus every parameter of the frame on top of the stack,
            // numbered by position, so one visualization reached with different parameters is
            // visited once for each set. An example key is Visu[0]p|a.b[1]q|c.
            StringBuilder sb = new StringBuilder(stPouName);
            if (context.ParameterStack.Count >= 1)
            {
                IFrameVisualizationReferenceInfo info = context.ParameterStack.Peek();
                int i = 0;
                foreach (var item in info.VisualizationParameters) // Sorted since we are using lists
                {
                    sb.AppendFormat("[{0}]{1}|{2}", i, item.Parameter, item.Value);
                    i++;
                }
            }

            string visuPath = sb.ToString();
            // The first call for a key records it and returns false; later calls with the same key
            // return true.
            if (!context.VisitedReferences.ContainsKey(visuPath))
            {
                context.VisitedReferences.Add(visuPath, null);
                return false;
            }
            return true;
        }
        #endregion

        private void GenerateNativeElementUserDefTypes(UsedVisualizationVariablesContext context)
        {
            string sProgramName = "__NativeElementUserDefTypes";
            IProgramBuilder programBuilder = APEnvironment.CreateProgramBuilder();
            programBuilder.Initialize(context.LMH.Builder6, GuidHelper.CreateNameBasedGuid(Utilities.PluginGuid, this.MetaObject.ObjectGuid, "__NativeElementUserDefTypesProgramGuid"), this.MetaObject.ObjectGuid);
            programBuilder.Name = sProgramName;

            ILanguageModelBuilderHelper lmbHelper = APEnvironment.CreateLanguageModelBuilderHelper();
            lmbHelper.Initialize(context.LMH.Builder6, this._metaObject.ProjectHandle, this._metaObject.ObjectGuid);
            NativeElementUserDefTypesLanguagemodel nativeElementLM = new NativeElementUserDefTypesLanguagemodel(context, context.LMH, lmbHelper, programBuilder);
            nativeElementLM.Create();
        }

        private void CountUsedVisualizationVariables(VisuRegistrationCollection visuRegistrationCollection, VisualConstraintCheckerCache constraintCheckerCache, LanguageModelHelper lmh)
        {
            Guid gProject = Utilities.GetApplicationGuid(_metaObject.ProjectHandle, _metaObject.ObjectGuid);

            UsedVisualizationVariablesContext context = new UsedVisualizationVariablesContext(lmh, gProject, _metaObject.ProjectHandle, _metaObject.ObjectGuid);

            var vmVisuReg = new VisuRegistrationObject(_metaObject, VisualUsageType.None, gProject);
            // The manager object itself is treated first as a non-top-level visualization. Each
            // registered visualization is then counted as top level, which sets TopLevelVisu for
            // the global access path.
            FillUsedVariables(visuRegistrationCollection, constraintCheckerCache, vmVisuReg, false, ref context); // VMO as visu
            foreach (VisuRegistrationObject visuRegistrationObject in visuRegistrationCollection.VisusToRegister)
            {
                FillUsedVariables(visuRegistrationCollection, constraintCheckerCache, visuRegistrationObject, true, ref context);  // Child visu
            }
            // Each counted value is widened to long before summing, so many large factors do not
            // overflow int before the result is stored as ulong.
            constraintCheckerCache.UsedVariablesCount = (ulong)context.AllVariables.Values.Cast<int>().Sum(v => (long)v);

            // The version is set only after UsedVariablesCount has been filled.
            constraintCheckerCache.Version = 1;

            // The program of native user types is generated only when some user type was
            // registered during counting.
            if (context.NativeElementUserDefTypes.Count > 0)
            {
                GenerateNativeElementUserDefTypes(context);
            }
        }

        private void FillBeforeCompileLanguageModel(LanguageModelMixture lmmixture, ILibraryIdentifiers idents, long lNecessaryProfileId, bool bForIntegratedVisu)
        {
            Debug.Assert(idents != null);
            TimeMeasurement testBeforeCompile = null;
            if (DoTimeMeasurement())
                testBeforeCompile = new TimeMeasurement("VisualManagerObject.FillBeforeCompileLanguageModel");

            VisuRegistrationCollection alVisuRegistrations = new VisuRegistrationCollection();

            IAvailableTargetConstraintsProvider2 availableTargetConstraintsProvider2 = null;
            VisualConstraintCheckerCache constraintCheckerCache = null;
            try
            {
                // Checking fills the registrations, the target constraints provider and the cache,
                // which everything below depends on.
                VisuInstantiationAndConstraintChecking(bForIntegratedVisu, alVisuRegistrations, out availableTargetConstraintsProvider2, out constraintCheckerCache, testBeforeCompile);
                // remove login visu before instantiating ImagePools and TextLists, otherwise there are login image pools, too,
                //   which only are linked but not used if such an image is used in the visu
                // If any image and textlist the visu uses is instatiated during a login visu checking, the
                //   VERSIONINFO-Struct gets the wronge count of added image pools / visus
                RemoveAllLoginVisu(alVisuRegistrations);

                TargetVisuLight targetVisu = new TargetVisuLight(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
                bool bForTargetVisu = targetVisu.IsTargetVisuLight();

                if (!bForIntegratedVisu && !bForTargetVisu)
                {
                    if (CompilerVersions.GE_V35_7)
                        DoInstantiateImagePoolsTextListsAndSettings(lmmixture, idents);
                    else
                        FillBothStandardAndBeforeCompile_Obsolete(lmmixture, idents);
                }

                // VisuLight:
                if (bForTargetVisu)
                {
                    var mosImagePoolsAndTextLists = GetAllImagePoolsAndTextLists();

                    // In case of TargetVisuLight, objects might have been removed from the project, so we have to delete corresponding code in remaining visu code
                    TargetVisuLightHelper.GenerateVisuPrgForTargetVisuLight(MessageGuidPragma, lmmixture.LMHelp, _metaObject, mosImagePoolsAndTextLists, true);
                }
               
                INamespacesMappingTable namespacesLookup = null;
                List<string> visusInfo = new List<string>();
                List<string> imagepoolRegistrations = new List<string>();
                List<string> textlistRegistrations = new List<string>();

                if (!bForTargetVisu)
                {
                    NamespacesSearcher searcher = ProjectHandleToNamespaceMapping.Singleton.CachedSearcher ?? new NamespacesSearcher();
                    if (_features.CompactNamespaceTable)
                    {
                        namespacesLookup = new CompactNamespaceMappingTable(searcher);
                    }
                    else if (VisualizationProfileVersions.GE_V35_10 && CompilerVersions.GE_V35_10_10)
                    {
                        namespacesLookup = new NamespacesMappingTable(searcher);
                    }
                    else if (VisualizationProfileVersions.GE_V35_8)
                    {
                        namespacesLookup = new NamespacesMappingTableOld(searcher);
                    }
                    // Image pools and text lists are instantiated here for every case except
                    // TargetVisuLight. The lookup stays null when no profile or compiler version
                    // matches.
                    InstantiateImagePoolsAndTextlists(null, visusInfo, imagepoolRegistrations, textlistRegistrations, true, constraintCheckerCache, availableTargetConstraintsProvider2, namespacesLookup);
                }

                if (CompilerVersions.GE_V34 && availableTargetConstraintsProvider2 != null && constraintCheckerCache != null)
                    constraintCheckerCache.GetVisualConstraintErrorsGVL(lmmixture.XmlWriter, MessageGuidPragma, _bIsVisualizationUsedInInternalMode);

                // VisuLight:
                if (!bForTargetVisu)
                {
                    var clientsCol = new ClientsCollection(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
                    bool bWebVisusExist = CompilerVersions.GE_V35 && (clientsCol.GetWebVisus().Count > 0);
                    if (bWebVisusExist && bForIntegratedVisu)
                    {
                        CreateLicenseGVL(lmmixture.XmlWriter, MessageGuidPragma);
                    }

                    string strCMLibNamespace = null;
                    // The short-circuit leaves the namespace null on compilers older than 3.5.
                    bool bHasVisuGlobalClientManagerLib = (CompilerVersions.GE_V35 && HasVisuGlobalClientManagerLib(out strCMLibNamespace));
                    if (bHasVisuGlobalClientManagerLib)
                    {
                        CreateGlobalClientManagerGVL(lmmixture.XmlWriter, MessageGuidPragma, !bForIntegratedVisu && (alVisuRegistrations.VisusToRegister.Count > 0 || visusInfo.Count > 0), imagepoolRegistrations, idents, strCMLibNamespace);
                    }

                    // the following stuff is needed only for target visu.
                    if (bForIntegratedVisu)
                        return;

                    if (CompilerVersions.GE_V35_1 && constraintCheckerCache != null)
                        constraintCheckerCache.GetStaticElementDrawingCommandsGVL(lmmixture.LMHelp, MessageGuidPragma, _bIsVisualizationUsedInInternalMode, alVisuRegistrations.UsedVisus);
                    // Counting must come before the common GVL, which needs the readable and
                    // writable variables it collects.
                    CountUsedVisualizationVariables(alVisuRegistrations, constraintCheckerCache, lmmixture.LMHelp);

                    if(CompilerVersions.GE_V35_4)
                    {
                        WriteAfterInitPou(lmmixture, "Visu__VisualManager__AfterInitProgram", _guidAfterInit, clientsCol, idents);
                    }

                    if (CompilerVersions.GE_V35_5)
                    {
                        // Must be called after CountUsedVisuals since we need information about writeable/readable variables and their namespaces.
                        CreateCommonVisuManagerGVL(lmmixture.XmlWriter, MessageGuidPragma, constraintCheckerCache, namespacesLookup, idents);
                    }

                    // When nothing is registered, stale code of the registration GVL is removed
                    // instead of being left behind.
                    if ((alVisuRegistrations.VisusToRegister.Count > 0) || (visusInfo.Count > 0))
                    {
                        VisuRegistrationCodeGeneration textGeneration = new VisuRegistrationCodeGeneration(this._fbDescRegistration, this._guidVisuRegisterGVL, alVisuRegistrations,
                            MessageGuidPragma, false, visusInfo.ToArray(), imagepoolRegistrations.ToArray(), textlistRegistrations.ToArray(), true, idents, lNecessaryProfileId);
                        lmmixture.XmlWriter.WriteRaw(textGeneration.LanguageModelEntry);
                    }
                    else
                    {
                        // the fbdesc contains VARs but has been removed from the project
                        // i.e. we have to delete any existing VAR code (#14084)
                        LanguageModelUtils.RemoveLanguageModelOfFbDesc(_fbDescRegistration, this.MetaObject.ProjectHandle);
                        LanguageModelUtils.RemoveLanguageModelOfObject(this.MetaObject.ProjectHandle, this._guidVisuRegisterGVL);
                    }
                }

                if (testBeforeCompile != null)
                    testBeforeCompile.MeasureStep("Finished");
            }
            finally
            {
                // The checks are ended even when an exception is thrown or the method returns
                // early.
                if (constraintCheckerCache != null)
                    constraintCheckerCache.EndChecks();
            }
        }

        private void RemoveAllLoginVisu(VisuRegistrationCollection visuRegistrationCollection)
        {
            // Removing one login visualization can expose another, so removal repeats until a pass
            // removes nothing.
            while (RemoveLoginVisu(visuRegistrationCollection.VisusToRegister))
            {
                //Must iterate over visus a second time because of cycles in checker registration ("::Login.Untertitel.ViewTitle")
            }

            while (RemoveLoginVisu(visuRegistrationCollection.UsedVisus))
            {
                //Must iterate over visus a second time because of cycles in checker registration ("::Login.Untertitel.ViewTitle")
            }
        }
    }
}
