/*
 * Builds the bodies of the generated visualization FB's update, initialization, static-state and
 * surrounding-rectangle methods as language-model statements. Update and initialization follow the
 * same pattern. They first emit per-element variable assignments, then instance, input and
 * complex-element initialization code, then native element code. Last comes the dispatch to every
 * element: either one call on _visuClientObjectMgr when overlay visu generation is on, or a FOR
 * loop over IElemArray driven by LOOP_VAR. Both hand back an insert helper positioned just before
 * that dispatch, and both append referenced variables to the caller's usedVariables list. Several
 * statements are emitted only when CompilerVersions or VisualizationProfileVersions conditions
 * hold.
 */
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.VisualObject;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    internal partial class CodeGenerationVisu
    {
        /// <summary>
        /// Generates code for the Update method of the generated visu FB.
        /// </summary>
        /// <param name="dynamicInstances">Dynamic instances code generation help object.</param>
        /// <param name="nativeElements">Native elements code generation help object.</param>
        /// <param name="usedVariables">A list object to which each referenced variable is added a single time.
        ///                             This may be the same object as passed to <see cref="GenerateInit"/>.</param>
        /// <param name="ElemsWithRealCoordinatePainting">Ids of the elements that need to be painted on real coordinates.</param>
        /// <param name="beforeElementUpdate">Returns a helper object that allows to insert new statements before the
        ///                                   code that effectively updates visulization elements.
        ///                                   The index allows to insert new statements inside of a <see cref="_3S.ElreVia.Core.LanguageModel.ISequenceStatement"/>.
        ///                                   The index is counted in this way that next higher index is the place before the new statements.
        ///                                   E.g. for inserting code to the end of the sequence the index will refer to the last statement.
        /// </param>
        /// <param name="optClientAnimations">Helper object that handles measurements for client side animations or null if client side animations are not activated.</param>
        void GenerateUpdate(FindDynamicInstancesVisitor dynamicInstances, NativeElementVisitor nativeElements, List<string> usedVariables, List<Guid> ElemsWithRealCoordinatePainting, out CodeGenerationVisu.SequenceStatementInsertHelper beforeElementUpdate, ClientAnimationBuilder optClientAnimations = null)
        {
            Debug.Assert(dynamicInstances != null, "dynamicInstances != null");
            Debug.Assert(usedVariables != null, "usedVariables != null");

            // The Update method must already exist on _visuFb; this code only fills its
            // implementation and adds attributes.
            Method updateMethod = _visuFb.GetMethod("Update");
            Debug.Assert(updateMethod != null, "updateMethod != null");
            updateMethod.PreventRecursionWarning();
            // The attribute is added only when CompilerVersions.GE_V35_8 holds.
            if (CompilerVersions.GE_V35_8)
                updateMethod.AddAttribute(CompileAttributes.ATTRIBUTE_ALLOW_EXTERNAL_VAR_IN_OUT_ACCESS);

            // Every later AddStatement appends to this sequence, so the order of the calls below
            // is the order of the generated code.
            ISequenceStatement2 updates = updateMethod.AssureImplementation(LMBuilder);

            if (CompilerVersions.GE_V35_15)
            {
                // The variable named by _variables.UpdateCalledVar is set to TRUE as the first
                // generated statement, ahead of all measurement and assignment code.
                var updateCalled = LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateVarExpr(_variables.UpdateCalledVar), LMHelp.Value_TRUE_Literal);
                updates.AddStatement(updateCalled);
            }

            // Measurement id 20 brackets the assignment section up to the complex element
            // initialization; id 21 brackets native element updates and the element dispatch.
            if (Common.GenerateVisuMeasurementCode)
                AddMethodMeasurementCall(updates, "VisuPerformanceMeasurementStart", 20);

            // A single caller location is shared by all non-native element generators in the loop;
            // complex input generation creates its own from the method it is given.
            var usagePlace = new CallerLocation(_visuFb, updateMethod, _varNamesHelper);

            var allElementsFlat = _context.AllElementsFlat;
            // The order of the flattened element list decides the order of the generated
            // assignments.
            foreach (var flatElem in allElementsFlat)
            {
                // The current element is set before any generator for it runs, so the builder
                // passed below sees the element being processed; after the loop it is left on the
                // last element.
                if (optClientAnimations != null)
                    optClientAnimations.CurrentFlatVisualElementEntry = flatElem;

                // Native elements get only their complex input assignments; their description tree
                // is not visited here.
                if (Utilities.IsNativeElement(flatElem.Element))
                {
                    VisualSourcePosition compileSource = VisualSourcePosition.GetCompilePositionForElement(flatElem.ElementIndexOrID);
                    updates.AddStatement(GenerateComplexInputAssignments(flatElem.Element, dynamicInstances.UsedDynamicInstances, updateMethod, compileSource, usedVariables, optClientAnimations));
                }
                else
                {
                    // The description tree is looked up by the element's identification, and its
                    // visit produces the element's input assignments.
                    var description = _context.DescriptionTrees.GetTypeNodeTree(flatElem.Element.Identification);

                    IExpression instName = _instanceNameHelp.GetArrayInstanceNameExpr(flatElem.Element.InstanceName);
                    VisualSourcePosition compileSource = VisualSourcePosition.GetCompilePositionForElement(flatElem.ElementIndexOrID);
                    // AnyGeneratedMethod is set only on positions of non-native elements.
                    compileSource.AnyGeneratedMethod = true;

                    // A linear lookup in the id list; membership decides the real-coordinate
                    // painting flag passed to the generator.
                    bool paintWithRealCoodinates = ElemsWithRealCoordinatePainting.Contains(flatElem.Element.Identification);
                    // Unlike complex inputs, this generator gets the dynamic instances list, a
                    // false third flag and a null description tree, and it honours the
                    // real-coordinate flag.
                    VarAssignGeneratorVisitor asGen = new VarAssignGeneratorVisitor(instName, dynamicInstances.UsedDynamicInstances, false, usagePlace, true, null,
                                                                _context, compileSource, null, _variables, _instanceNameHelp, flatElem.Element, paintWithRealCoodinates, optClientAnimations);
                    // The type node tree is handed over only when CompilerVersions.GE_V35_17
                    // holds; complex input generators get theirs through the constructor.
                    if (CompilerVersions.GE_V35_17)
                        asGen.TypeNodeTree = description;
                    // Visiting the tree fills the generator's assignments and AssignmentValues,
                    // which are read right after.
                    description.Accept(asGen);

                    // Values are appended without checking whether the shared list already holds
                    // them.
                    usedVariables.AddRange(asGen.AssignmentValues);
                    // The attribute is added once per element whose generator reports instance
                    // lazies, so it may be requested several times for the same method.
                    if (asGen.UsingInstanceLazies)
                        updateMethod.AddAttribute(CompileAttributes.ATTRIBUTE_USESINSTANCELAZIES);

                    // For each element, its own assignments come before its complex input
                    // assignments.
                    updates.AddStatement(asGen.GetAssignments());
                    updates.AddStatement(GenerateComplexInputAssignments(flatElem.Element, dynamicInstances.UsedDynamicInstances, updateMethod, compileSource, usedVariables, optClientAnimations));
                }
            }

            // The cast assumes MultipleUsages is a MultipleUsageInstances; any other runtime type
            // throws InvalidCastException.
            var multipleUsage = (MultipleUsageInstances)dynamicInstances.UsedDynamicInstances.MultipleUsages;
            updates.AddStatement(multipleUsage.GetAssignments(updateMethod));

            // Emitted from GE_V35_5 on, or in the range that is GE_V35_3_120 but not GE_V35_4.
            // Passes false here, where initialization passes true.
            if (CompilerVersions.GE_V35_5 || (CompilerVersions.GE_V35_3_120 && !CompilerVersions.GE_V35_4))
                updates.AddStatement(GenerateInputFbInitializationCode(false));

            // Needs both a compiler and a visualization profile condition here, while
            // initialization emits this code without any condition.
            if (CompilerVersions.GE_V35_9_30 && VisualizationProfileVersions.GE_V35_9_30)
                updates.AddStatement(GenerateComplexElementInitializationCode(dynamicInstances.UsedDynamicInstances));

            // Measurement 20 ends and 21 starts immediately after, so the two ranges are adjacent.
            if (Common.GenerateVisuMeasurementCode)
                AddMethodMeasurementCall(updates, "VisuPerformanceMeasurementEnd", 20);

            if (Common.GenerateVisuMeasurementCode)
                AddMethodMeasurementCall(updates, "VisuPerformanceMeasurementStart", 21);

            // Native element update assignments are appended as a sequence after all per-element
            // assignments.
            updates.AddSequenceStatement(nativeElements.GetUpdateAssignments(usagePlace, _context));
            if (nativeElements.UsingUpdateInstanceLazies)
                updateMethod.AddAttribute(CompileAttributes.ATTRIBUTE_USESINSTANCELAZIES);

            // The index is the statement count at this point, after native element updates and
            // before the element dispatch. For example, with 12 statements so far the helper gets
            // 12, so inserted code lands just ahead of the dispatch.
            beforeElementUpdate = new CodeGenerationVisu.SequenceStatementInsertHelper(updates, updates.Statements.Length);
            IStatement elementUpdates;
            // Overlay generation delegates all element updates to one manager call; otherwise
            // every element is updated in a FOR loop.
            if (Utilities.GenerateOverlayVisu)
                elementUpdates = GenerateElemUpdateStatement_VisuClientObjectMgr();
            else
                elementUpdates = GenerateElemUpdateStatement_BeforeVisuClientObjectMgr(updateMethod);
            // The dispatch is the last statement before the closing measurement call for id 21.
            updates.AddStatement(elementUpdates);

            if (Common.GenerateVisuMeasurementCode)
                AddMethodMeasurementCall(updates, "VisuPerformanceMeasurementEnd", 21);
        }

        private IStatement GenerateElemUpdateStatement_VisuClientObjectMgr()
        {
            // Emits _visuClientObjectMgr.Update() with no arguments.
            var stmt = LMHelp.CreateMethodCallStatement(LMBuilder.ParseExpression("_visuClientObjectMgr", true), "Update");
            return stmt;
        }

        private IStatement GenerateElemUpdateStatement_BeforeVisuClientObjectMgr(Method updateMethod)
        {
            // The same IElemArray[LOOP_VAR] expression is used for the call and for the measured
            // replacement below.
            var elementAccess = CreateElementAccessInLoop();
            var elementUpdate = LMHelp.CreateMethodCallStatement(elementAccess, "Update");
            // elementUpdate is passed by ref so the plain call can be replaced by a measured one
            // using id 20.
            if (Common.GenerateVisuElementMeasurementCode)
                ReplaceElementCallByMeasuredCall(elementAccess, 20, ref elementUpdate);

            // The INT loop variable is declared in Update, because the FOR loop returned here
            // refers to it.
            DeclareLoopVar(updateMethod);
            // The loop covers IElemArray indices 0 through element count minus one.
            var loop = CreateElementLoop(elementUpdate);
            return loop;
        }

        /// <summary>
        /// Generates all complex input assignments for a visu element.
        /// </summary>
        /// <param name="elem">The element.</param>
        /// <param name="dynamicInstances">The dynamic instances.</param>
        /// <param name="method">The method whose code to create.</param>
        /// <param name="sourcePos">The source compile position</param>
        /// <param name="usedVariables">The used variables.</param>
        /// <param name="optClientAnimations">Helper object that handles measurements for client side animations or null if client side animations are not activated.</param>
        private IStatement GenerateComplexInputAssignments(IVisualElem elem, DynamicInstancesList_Base dynamicInstances, Method method, VisualSourcePosition sourcePos,
                                                            List<string> usedVariables, ClientAnimationBuilder optClientAnimations = null)
        {
            // These assertions are checked only in debug builds.
            Debug.Assert(elem != null, "elem != null");
            Debug.Assert(dynamicInstances != null, "dynamicInstances != null");
            Debug.Assert(method != null, "method != null");
            Debug.Assert(sourcePos != null, "sourcePos != null");
            Debug.Assert(usedVariables != null, "usedVariables != null");

            // Complex inputs come from the element's input configuration; with none, an empty
            // sequence is returned.
            IComplexInput[] inputs = Utilities.GetInputConfiguration(elem, _context.DescriptionTrees).ComplexInputs;
            // The caller location is tied to the method passed in, so assignments resolve
            // variables from that method's scope.
            CallerLocation usePlace = new CallerLocation(_visuFb, method, _varNamesHelper);

            ISequenceStatement2 result = LMHelp.CreateSequenceStatement();

            foreach (var input in inputs)
            {
                // Instance access is rooted at the variable GenInp and selected by element
                // identification and the input's implementation name.
                var instName = _inputsGeneration.CreatedComplexInputInstances.CreateInstanceAccess(LMHelp.CreateVarExpr("GenInp"), elem.Identification, input.ImplementationName);

                var typeNodeTree = input.DescriptionTree;
                // This generator has no dynamic instances list, a true third flag, the input's own
                // tree in the constructor and real-coordinate painting off.
                VarAssignGeneratorVisitor asGen = new VarAssignGeneratorVisitor(instName, null, true, usePlace, true, null, _context, sourcePos, typeNodeTree,
                                                            _variables, _instanceNameHelp, elem, false, optClientAnimations);

                typeNodeTree.Accept(asGen);

                // The attribute lands on the given method whenever any input's generator uses
                // instance lazies.
                if (asGen.UsingInstanceLazies)
                    method.AddAttribute(CompileAttributes.ATTRIBUTE_USESINSTANCELAZIES);

                // Inputs are appended in configuration order, and each one's assignments form a
                // single statement.
                result.AddStatement(asGen.GetAssignments());
                usedVariables.AddRange(asGen.AssignmentValues);
            }
            return result;
        }

        /// <summary>
        /// Generates the SetStaticState method of the generated visu function block.
        /// </summary>
        void GenerateSetStaticState()
        {
            // SetStaticState must already exist on _visuFb; like Update, it dispatches either to
            // the manager or to a loop over all elements.
            Method setStaticStateMeth = _visuFb.GetMethod("SetStaticState");
            Debug.Assert(setStaticStateMeth != null, "method != null");
            setStaticStateMeth.PreventRecursionWarning();

            // In overlay mode, one manager call replaces the per-element loop.
            if (Utilities.GenerateOverlayVisu)
            {
                IStatement call = LMHelp.CreateMethodCallStatement(LMBuilder.ParseExpression("_visuClientObjectMgr", true), "SetStaticState");
                setStaticStateMeth.AssureImplementation(LMBuilder).AddStatement(call);
            }
            else
            {
                // The loop variable is declared in SetStaticState itself, because each generated
                // method needs its own declaration.
                DeclareLoopVar(setStaticStateMeth);
                IStatement elementCall = LMHelp.CreateMethodCallStatement(CreateElementAccessInLoop(), "SetStaticState");
                setStaticStateMeth.AssureImplementation(LMBuilder).AddStatement(CreateElementLoop(elementCall));
            }
        }

        void GenerateGetSurroundingRect()
        {
            // GetSurroundingRect must already exist on _visuFb.
            Method getSurRect = _visuFb.GetMethod("GetSurroundingRect");
            Debug.Assert(getSurRect != null, "method != null");
            // no recursion warning required because the two methods have the same name

            IExpression instArray = LMHelp.CreateVarExpr("IElemArray");

            // Passes the address of IElemArray and the element count, so the called function walks
            // the whole array; with 3 elements it gets ADR(IElemArray) and 3.
            IExpression call = LMHelp.CreateFunctionCallExpression(
                                                    _context.Identifiers.VisuFctCalculateSurroundingSimpleRectOfElemArray,
                                                    LMBuilder.CreateOperatorExpression(null, Operator.UnaryAddressOf, instArray),
                                                    LMBuilder.CreateLiteralExpression(null, (long)_context.VisualElemList.Count));

            // In Structured Text, assigning to the method's own name sets its return value.
            IStatement assignment = LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateVarExpr("GetSurroundingRect"), call);
            getSurRect.AssureImplementation(LMBuilder).AddStatement(assignment);
        }

        void DeclareLoopVar(GeneralPOU pou)
        {
            // LOOP_VAR is declared as INT, so element indices must stay within the INT range.
            pou.DeclareVariable(VarInfo.Create(LOOP_VAR, "INT"));
        }

        IForStatement CreateElementLoop(IStatement controlled)
        {
            Debug.Assert(controlled != null, "controlled != null");
            // Bounds are inclusive: with 5 elements the loop runs 0 to 4; with 0 elements the end
            // is -1 and a step-1 FOR body never runs.
            return CreateRangeElementLoop(controlled, LMBuilder.CreateLiteralExpression(null, 0L), LMBuilder.CreateLiteralExpression(null, (long)(_context.VisualElemList.Count - 1)), LMHelp.Value_1_Literal);
        }

        /// <summary>
        /// Shorthand for a step of 1.
        /// </summary>
        IForStatement CreateRangeElementLoop(IStatement controlled, int startIndex, int uptoIndex)
        {
            Debug.Assert(controlled != null, "controlled != null");

            return CreateRangeElementLoop(controlled, startIndex, uptoIndex, 1);
        }

        IForStatement CreateRangeElementLoop(IStatement controlled, int startIndex, int uptoIndex, int by)
        {
            Debug.Assert(controlled != null, "controlled != null");

            // Integer bounds and step become long literal expressions.
            return CreateRangeElementLoop(controlled, LMBuilder.CreateLiteralExpression(null, (long)startIndex),
                                                      LMBuilder.CreateLiteralExpression(null, (long)uptoIndex),
                                                      LMBuilder.CreateLiteralExpression(null, (long)by));
        }

        IForStatement CreateRangeElementLoop(IStatement controlled, IExpression startIndex, IExpression uptoIndex, IExpression by)
        {
            Debug.Assert(controlled != null, "controlled != null");
            Debug.Assert(startIndex != null, "startIndex != null");
            Debug.Assert(uptoIndex != null, "uptoIndex != null");

            // The loop starts with LOOP_VAR := start, then runs up to uptoIndex using the step by.
            IAssignmentExpression initialization = LMBuilder.CreateAssignmentExpression(null, LMHelp.CreateVarExpr(LOOP_VAR), startIndex);
            return LMBuilder.CreateForStatement(null, initialization, uptoIndex, by, controlled);
        }

        IExpression CreateElementAccessInLoop()
        {
            // Builds IElemArray[LOOP_VAR], which is valid only inside a loop that declares and
            // drives LOOP_VAR.
            return LMHelp.CreateVariableArrayAccess("IElemArray", LOOP_VAR);
        }

        /// <summary>
        /// Type-preserving wrapper over LMHelp.Duplicate, so callers get the same expression type
        /// back.
        /// </summary>
        T DUP<T>(T arg) where T : IExprement  //  Duplicate expression
        {
            return LMHelp.Duplicate(arg);
        }

        void GenerateInit(FindDynamicInstancesVisitor dynamicInstances, NativeElementVisitor nativeElements, List<string> usedVariables,
                            FramesMaximalElementCounterHelp framesCounter, VisuBlobInitInitialization blobinit,
                            out CodeGenerationVisu.SequenceStatementInsertHelper beforeElementInit,
                            ClientAnimationBuilder optClientAnimations = null)
        {
            Debug.Assert(dynamicInstances != null, "dynamicInstances != null");
            Debug.Assert(usedVariables != null, "usedVariables != null");
            Debug.Assert(framesCounter != null, "framesCounter != null");

            // Duplicate instance names are checked before any code is built, and the resulting
            // messages become the first statement of Initialize.
            ErrorHelper errorsHelper = new ErrorHelper(this);

            errorsHelper.CheckForDuplicateInstanceNames();

            // Initialize must already exist on _visuFb.
            Method initializeMethod = _visuFb.GetMethod("Initialize");
            Debug.Assert(initializeMethod != null, "initMethod != null");
            initializeMethod.PreventRecursionWarning();
            ISequenceStatement2 method = initializeMethod.AssureImplementation(LMBuilder);

            method.AddStatement(errorsHelper.GetErrorMessages());

            // allocate client data memory
            method.AddStatement(GenerateAllocateClientDataCode());

            // The variable named by _variables.InitializationVar is reset to FALSE early in
            // Initialize.
            method.AddStatement(LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateVarExpr(_variables.InitializationVar), LMBuilder.CreateLiteralExpression(null, false)));
            // The parent visu variable takes the first variable declared by Initialize; First
            // throws InvalidOperationException if Initialize declares none.
            method.AddStatement(LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateVarExpr(_variables.ParentVisuVar), LMHelp.CreateVarExpr(initializeMethod.Variables.First().name)));
            method.AddStatement(LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateVarExpr(_variables.LastFoundVersionVar), LMHelp.CreateFunctionCallExpression("GetInitializeVersion")));

            // Collects the ids of elements, in element order, for the ElemIdArray blob data.
            var visuBlobElemIdInit = new VisuBlobElemIdInitialization(LMHelp, "ElemIdArray");

            // Element i of VisualElemList fills IElemArray[i], which matches the 0 to count minus
            // one range of the element loops.
            for (int i = 0; i < _context.VisualElemList.Count; i++)
            {
                IVisualElem visuElemData = _context.VisualElemList[i];
                // Native elements take their instance expression from the native element helper;
                // all others take it from the instance name helper.
                if (Utilities.IsNativeElement(visuElemData))
                    method.AddStatement(LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateLiteralArrayAccess("IElemArray", i), nativeElements.GetArrayInstanceNameExpr(visuElemData, _context)));
                else
                {
                    method.AddStatement(LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateLiteralArrayAccess("IElemArray", i), _instanceNameHelp.GetArrayInstanceNameExpr(visuElemData.InstanceName)));
                    // Antialiasing is turned off per element only when GE_V35_12 holds, the
                    // context flag is set and the element itself qualifies.
                    if (CompilerVersions.GE_V35_12)
                        if (_context.InactiveAntialiasing && IsAntialiasingInactive(i))
                            method.AddStatement(LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateLiteralArrayAccess("_axGenAntialisingInactive", i), LMBuilder.CreateLiteralExpression(null, true)));
                }

                // Only IVisualElem6 elements contribute an id, so the id list can be shorter than
                // the element list.
                if (visuElemData is IVisualElem6)
                {
                    visuBlobElemIdInit.AddElemId(((IVisualElem6)visuElemData).Id);   // Attribute Id is in IVisualElem6    
                }

                CompileWarningsForVisuElements(visuElemData, method, _context.VisualObject);
            }

            // Same cast as in Update: MultipleUsages must be a MultipleUsageInstances at runtime.
            MultipleUsageInstances multipleUsage = (MultipleUsageInstances)dynamicInstances.UsedDynamicInstances.MultipleUsages;
            method.AddStatement(multipleUsage.GetAssignments(initializeMethod));

            // Element, input FB, complex element and nested element initializations, and then
            // element numbering, are emitted in this fixed order.
            method.AddStatement(GenerateElementInitializationCode(initializeMethod, dynamicInstances, nativeElements, usedVariables, framesCounter, blobinit, optClientAnimations));
            // Passes true here, where Update passes false.
            method.AddStatement(GenerateInputFbInitializationCode(true));
            method.AddStatement(GenerateComplexElementInitializationCode(dynamicInstances.UsedDynamicInstances));
            method.AddStatement(GenerateNestedElementInitializations(dynamicInstances.UsedDynamicInstances.NestedElements));
            method.AddStatement(GenerateAssignElementNumbersCode());

            // Native element init assignments follow all generic initialization code.
            method.AddSequenceStatement(nativeElements.GetInitAssignments(new CallerLocation(_visuFb, initializeMethod, _varNamesHelper), _context));
            if (nativeElements.UsingInitInstanceLazies)
                initializeMethod.AddAttribute(CompileAttributes.ATTRIBUTE_USESINSTANCELAZIES);

            // Taken after native element init assignments and before blob and element
            // initialization, so inserted statements precede that code.
            beforeElementInit = new CodeGenerationVisu.SequenceStatementInsertHelper(method, method.Statements.Length);
            if (Utilities.GenerateOverlayVisu)
            {
                // If the blob init collection is still empty but elements exist, an overlay blob
                // init builder is added so blob data is emitted for the manager.
                if (blobinit.Empty && _context.AllElementsFlat.Count > 0)
                {
                    var blobInitTmp = new VisuOverlayBlobInitCodeBuilder(_context.OptionalTypesMap, _context.LMHelp);
                    blobinit.AddBlobInitForOverlay(blobInitTmp);
                }
                AddElemInitStatement_VisuClientObjectMgr(method, dynamicInstances, visuBlobElemIdInit, blobinit);
            }
            else
                AddElemInitStatement_BeforeVisuClientObjectMgr(method, dynamicInstances, initializeMethod, visuBlobElemIdInit, blobinit);

            // The frames counter variable is declared on the FB, and its initialization runs only
            // when the counter reports it is needed.
            if (framesCounter.Necessary())
            {
                _visuFb.DeclareVariable(framesCounter.GetDeclaration());
                method.AddStatement(framesCounter.GetInitializationCode(_context.Identifiers, _instanceNameHelp));
            }

            // Post-initialization code is always the last statement of Initialize.
            AfterInitializeHelper postProc = new AfterInitializeHelper(this);
            method.AddStatement(postProc.MethodCode);
        }

        private void AddElemInitStatement_VisuClientObjectMgr(ISequenceStatement2 parentStmt, FindDynamicInstancesVisitor dynamicInstances, VisuBlobElemIdInitialization blobInitElemIds,
                                                            VisuBlobInitInitialization blobinit)
        {
            Debug.Assert(parentStmt != null, "parentStmt != null");

            // Blob init variables are declared before the BlobInit calls below refer to them.
            DeclareBlobInitVariables(blobinit, blobInitElemIds, dynamicInstances.UsedDynamicInstances.NestedElements);

            // Each entry pairs an init id with the name of its array variable, and each one
            // produces one BlobInit call.
            foreach (var blobInitArray in blobinit.BlobInitArrays)
            {
                int initId = blobInitArray.Item1;
                var arrayElemType = blobInitArray.Item2;

                // Builds ADR(array[0]), the address of the array's first element, as the blob
                // pointer.
                var zeroAccess = LMBuilder.CreateIndexAccessExpression(null, LMHelp.CreateVarExpr(arrayElemType), LMBuilder.CreateLiteralExpression(null, 0L));
                var addressOf = LMBuilder.CreateOperatorExpression(null, Operator.UnaryAddressOf, zeroAccess);
                parentStmt.AddStatement(LMHelp.CreateMethodCallStatement(
                                LMBuilder.ParseExpression("_visuClientObjectMgr", true), "BlobInit",
                                new IExpression[] { addressOf, LMBuilder.CreateLiteralExpression(null, (long)initId) }));
            }

            // The manager's Initialize(THIS^) runs only after every BlobInit call.
            parentStmt.AddStatement(LMHelp.CreateMethodCallStatement(
                LMBuilder.ParseExpression("_visuClientObjectMgr", true), "Initialize",
                new IExpression[] { LMHelp.ThisDeref }));
        }

        private void AddElemInitStatement_BeforeVisuClientObjectMgr(ISequenceStatement2 parentStmt, FindDynamicInstancesVisitor dynamicInstances,
                                                                    Method initMethod, VisuBlobElemIdInitialization blobInitElemIds, VisuBlobInitInitialization blobinit)
        {
            Debug.Assert(parentStmt != null, "parentStmt != null");
            // Each loop pass calls IElemArray[LOOP_VAR].Initialize(THIS^).
            var elementInit = LMHelp.CreateMethodCallStatement(CreateElementAccessInLoop(), "Initialize", LMHelp.ThisDeref);

            // Initialize blob data
            IStatement blobInit = LMBuilder.CreateEmptyStatement(null);
            // blobInit starts as an empty statement and is passed by ref, so it is replaced when
            // blob code belongs in the loop body. The returned assignments are placed before the
            // loop.
            var blobInitAssignments = GenerateBlobInitAssignments(initMethod, blobinit, blobInitElemIds, dynamicInstances.UsedDynamicInstances.NestedElements, ref blobInit);
            parentStmt.AddStatement(blobInitAssignments);

            // The loop variable is declared in Initialize, because the element loop below uses it.
            DeclareLoopVar(initMethod);

            // The profile version decides the order inside the loop body: with GE_V35_13 blob data
            // is set before each element's Initialize, otherwise after it.
            if (VisualizationProfileVersions.GE_V35_13)
                parentStmt.AddStatement(
                    CreateElementLoop(
                        LMHelp.CreateSequenceStatement(blobInit,
                                                       elementInit)
                                     )
                                    );
            else
                parentStmt.AddStatement(
                    CreateElementLoop(
                        LMHelp.CreateSequenceStatement(
                            elementInit,
                            blobInit)
                            )
                    );
        }
    }
}
