/*
 * Builds the generated bodies of the visualization block's HandleInput loop, SetClientData,
 * GetUpdateRects and Paint methods by composing statement trees with LMBuilder and LMHelp and
 * appending them to each method's implementation sequence. Most generators branch on
 * Utilities.GenerateOverlayVisu: when it is set, work is forwarded to _visuClientObjectMgr;
 * otherwise loops over _context.VisualElemList are emitted, which require DeclareLoopVar on the
 * target method before the loop is built. CompilerVersions and VisualizationProfileVersions flags
 * decide which statements and variables exist in the output. The measurement flags bracket
 * sections with start/end measurement calls that share a numeric id.
 */
using _3S.ElreVia.VisualObject;
using _3S.ElreVia.VisualElem;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.POUObject;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    internal partial class CodeGenerationVisu
    {
        /// <summary>
        /// Produces a loop over the element list in descending index order that calls HandleInput
        /// on each element, stores the result in the HandleInput variable and leaves the loop as
        /// soon as that result is TRUE. The caller's argument is passed to every element call, and
        /// access-rights handling either swaps the call or guards the body, depending on compiler
        /// version.
        /// </summary>
        private IStatement GenerateElemHandleInputStatement_BeforeVisuClientObjectMgr(bool bGenerateCodeForUserManagementAccess, Method handleInputMethod, IExpression argument)
        {
            // The same variable is both the assignment target and the IF condition, so storing and
            // testing always refer to one result.
            IExpression lHResultVar = LMHelp.CreateVarExpr("HandleInput");
            IExpression elemAccess = CreateElementAccessInLoop();
            IExpression methodCallExpr = LMHelp.CreateMethodCallExpression(elemAccess, "HandleInput", DUP(argument));
            // Builds the path _pCurrentClientData^.Inputdata.InputInfo.iIndexInElemList, which
            // receives the current loop index before each element call.
            IExpression inputData = LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr("_pCurrentClientData"), LMHelp.CreateVarExpr("Inputdata"));
            IExpression inputInfo = LMBuilder.CreateCompoAccessExpression(null, inputData, LMHelp.CreateVarExpr("InputInfo"));
            IExpression elementIndexVar = LMBuilder.CreateCompoAccessExpression(null, inputInfo, LMHelp.CreateVarExpr("iIndexInElemList"));
            IStatement initElementIndexStmt = LMBuilder.CreateAssignmentStatement(null, elementIndexVar, LMHelp.CreateVarExpr(LOOP_VAR));
            IStatement storeLastFoundResultStmt = LMBuilder.CreateAssignmentStatement(null, lHResultVar, methodCallExpr);
            // IF result THEN EXIT: the first element that reports TRUE ends the loop, so elements
            // with lower indices are not asked.
            IStatement ifStmt = LMBuilder.CreateIfStatement(null, DUP(lHResultVar), LMHelp.CreateSequenceStatement(LMBuilder.CreateExitStatement(null)));
            if (Common.GenerateVisuElementMeasurementCode)
            {
                // The measured variant replaces the store statement through the ref parameter,
                // using measurement id 40.
                ReplaceElementCallByMeasuredCall(elemAccess, 40, ref storeLastFoundResultStmt);
            }
            IStatement loopBody;
            // Profiles from 3.5.9 on record the element index first, so the index is already set
            // while that element's HandleInput runs.
            if (VisualizationProfileVersions.GE_V35_9)
            {
                loopBody = LMHelp.CreateSequenceStatement(initElementIndexStmt, storeLastFoundResultStmt, ifStmt);
            }
            else
            {
                loopBody = LMHelp.CreateSequenceStatement(storeLastFoundResultStmt, ifStmt);
            }

            if (bGenerateCodeForUserManagementAccess)
            {
                // From compiler 3.5.3 on, the plain element call is rebuilt as
                // VisuFctHandleInputWithAccessRights(argument, element, HasInputAccess(-1,
                // index)), so the access decision is passed into the call instead of guarding it.
                if (CompilerVersions.GE_V35_3)
                {
                    var lastResultAccess = LMHelp.CreateVarExpr("HandleInput");
                    var lastFoundResultVar = LMHelp.CreateFunctionCallExpression("HasInputAccess", LMBuilder.CreateLiteralExpression(null, -1L), LMHelp.CreateVarExpr(LOOP_VAR));

                    var operatorExpr = LMHelp.CreateFunctionCallExpression("VisuElems.VisuFctHandleInputWithAccessRights", DUP(argument), DUP(elemAccess), lastFoundResultVar);
                    storeLastFoundResultStmt = LMBuilder.CreateAssignmentStatement(null, lHResultVar, operatorExpr);

                    ifStmt = LMBuilder.CreateIfStatement(null, DUP(lHResultVar), LMHelp.CreateSequenceStatement(LMBuilder.CreateExitStatement(null)));
                    // In this branch the index assignment depends on profile 3.5.14 rather than on
                    // 3.5.9 as in the plain body.
                    if (VisualizationProfileVersions.GE_V35_14)
                    {
                        loopBody = LMHelp.CreateSequenceStatement(initElementIndexStmt, storeLastFoundResultStmt, ifStmt);
                    }
                    else
                    {
                        loopBody = LMHelp.CreateSequenceStatement(storeLastFoundResultStmt, ifStmt);
                    }
                }
                else
                {
                    // Older compilers wrap the existing body in IF NOT
                    // Visu_FctIsAccessRightEvent(argument) OR HasInputAccess(-1, index): events
                    // not tied to access rights always reach the element, while access-right
                    // events reach it only when access is granted.
                    var inputEvent = LMHelp.CreateFunctionCallExpression("VisuElems.Visu_FctIsAccessRightEvent", argument);
                    var lastFoundResultVar = LMHelp.CreateFunctionCallExpression("HasInputAccess", LMBuilder.CreateLiteralExpression(null, -1L),
                        LMHelp.CreateVarExpr(LOOP_VAR));

                    IExpression notInputEvent = LMBuilder.CreateOperatorExpression(null, Operator.UnaryNot, inputEvent);
                    IExpression hasNoAccessOrNoInputEvent = LMBuilder.CreateOperatorExpression(null, Operator.BinaryOr, notInputEvent, lastFoundResultVar);
                    var conditionedSeq = LMHelp.CreateSequenceStatement();
                    var innerSeq = LMHelp.CreateSequenceStatement();
                    // The body built above is nested inside the guard, so the guard applies to the
                    // index assignment, the call and the EXIT test together.
                    innerSeq.AddStatement(loopBody);
                    conditionedSeq.AddStatement(LMBuilder.CreateIfStatement(null, hasNoAccessOrNoInputEvent, innerSeq));
                    loopBody = conditionedSeq;
                }
            }

            // The loop variable must be declared in HandleInput before the loop that refers to it
            // is created.
            DeclareLoopVar(handleInputMethod);
            // Runs from the last index down to 0 with step -1; with five elements the order is 4,
            // 3, 2, 1, 0.
            return CreateRangeElementLoop(loopBody, _context.VisualElemList.Count - 1, uptoIndex: 0, by: -1);
        }

        /// <summary>
        /// Returns a fresh VisuElems.VisuElemBase.g_OnlineChangeInitializeCounter access on every
        /// call, so each use below gets its own expression tree.
        /// </summary>
        private IExpression CreateOnlineChangeInitializeCounterExpression()
        {
            return LMBuilder.CreateCompoAccessExpression(null,
                LMBuilder.CreateCompoAccessExpression(null, LMBuilder.CreateVariableExpression(null, "VisuElems"), LMBuilder.CreateVariableExpression(null, "VisuElemBase")), LMBuilder.CreateVariableExpression(null, "g_OnlineChangeInitializeCounter"));
        }

        private void AddOnlineChangeInitializeCounterStatements(Operator op, ISequenceStatement2 workToDoOnOnlineChange)
        {
            if (CompilerVersions.GE_V35_4)
            {
                IExpression operatorExpr = LMBuilder.CreateOperatorExpression(null, op,
                        CreateOnlineChangeInitializeCounterExpression(),
                        LMBuilder.CreateLiteralExpression(null, 1L));

                IExpressionStatement assignmentStmt = LMBuilder.CreateAssignmentStatement(null, CreateOnlineChangeInitializeCounterExpression(), operatorExpr);
                List<IStatement> ifCode = new List<IStatement> { assignmentStmt };

                var definedExpression = LMBuilder.CreateDefinedExpression(null, LMBuilder.CreateVariableReference(null, CreateOnlineChangeInitializeCounterExpression()));

                IStatement ifStmt = LMBuilder.CreatePragmaIfStatement(null, definedExpression, LMBuilder.CreateSequenceStatement(null, ifCode), null);

                workToDoOnOnlineChange.AddStatement(ifStmt);
            }
        }

        // update for #23911
        private void GenerateSetClientData(bool bGenerateCodeForUserManagementAccess, bool bGenerateCodeForHotkeysWithAccessRights)
        {
            // Fills SetClientData: after a change of the initialize version the block is torn down
            // and rebuilt, a pending initialization is applied, the client data is stored and
            // forwarded, and the local user group is refreshed when access rights are in use.
            Method setClientDataMethod = _visuFb.GetMethod("SetClientData");

            Debug.Assert(setClientDataMethod != null, "setClientDataMethod != null");

            // Recursion warnings are suppressed for this generated method, and GetUpdateRects and
            // Paint do the same.
            setClientDataMethod.PreventRecursionWarning();

            var mainSeqStmt = setClientDataMethod.AssureImplementation(LMBuilder);

            IStatement mRewireCallStmt = LMHelp.CreateFunctionCallStatement(_context.Identifiers.Visu_HandleOnlineChangeForClients);

            IStatement mExitCallStmt = LMHelp.CreateFunctionCallStatement("FB_Exit", LMHelp.Value_FALSE_Literal);

            IStatement mInitializeCallStmt = LMHelp.CreateFunctionCallStatement("FB_Init", LMHelp.Value_TRUE_Literal, LMHelp.Value_FALSE_Literal);

            IExpression mVersionExpr = LMHelp.CreateFunctionCallExpression("GetInitializeVersion");

            IExpression mLastVersion = LMHelp.CreateVarExpr(_variables.LastFoundVersionVar);

            IStatement mInitCallStmt = LMHelp.CreateFunctionCallStatement("Initialize", LMHelp.CreateVarExpr(_variables.ParentVisuVar));

            IStatement mActivateCallStmt = LMHelp.CreateFunctionCallStatement("SetStaticState");

            IStatement mInvalidateStmt = LMHelp.CreateFunctionCallStatement(_context.Identifiers.Visu_FctInvalidateAll, GetNthInputArgument(setClientDataMethod, 0));

            // The rebuild runs only when the stored version differs from GetInitializeVersion().
            var versionComparison = LMBuilder.CreateOperatorExpression(null, Operator.Unequal, mLastVersion, mVersionExpr);

            var elementReinitCode = LMHelp.CreateSequenceStatement();
            // Storing the new version first makes the block run once per version change rather
            // than on every call.
            elementReinitCode.AddStatement(LMBuilder.CreateAssignmentStatement(null, DUP(mLastVersion), DUP(mVersionExpr)));
            // Add before FB_Exit and Sub after Initialize bracket the exit and re-initialization,
            // so the global counter is raised only while they run.
            AddOnlineChangeInitializeCounterStatements(Operator.Add, elementReinitCode);
            elementReinitCode.AddStatement(mExitCallStmt);
            // FB_Init(TRUE, FALSE) follows FB_Exit(FALSE), so the old state is released before the
            // block is initialized again and then given its parent visualization.
            elementReinitCode.AddStatement(mInitializeCallStmt);
            elementReinitCode.AddStatement(mInitCallStmt);
            AddOnlineChangeInitializeCounterStatements(Operator.Sub, elementReinitCode);
            elementReinitCode.AddStatement(mActivateCallStmt);
            // After re-initialization the static state is reset, the whole area is invalidated for
            // the client given as first input, and the online-change handler rewires clients.
            elementReinitCode.AddStatement(mInvalidateStmt);
            elementReinitCode.AddStatement(mRewireCallStmt);

            mainSeqStmt.AddStatement(LMBuilder.CreateIfStatement(null, versionComparison, elementReinitCode));

            // Separate from the version check: when the initialization variable is set,
            // Initialize(0) and SetStaticState run.
            var reinitializeVisuFbCode = LMHelp.CreateSequenceStatement();
            reinitializeVisuFbCode.AddStatement(LMHelp.CreateFunctionCallStatement("Initialize", LMHelp.Value_0_Literal));
            reinitializeVisuFbCode.AddStatement(DUP(mActivateCallStmt));

            mainSeqStmt.AddStatement(LMBuilder.CreateIfStatement(
                null,
                LMHelp.CreateVarExpr(_variables.InitializationVar),
                reinitializeVisuFbCode));

            // The client data pointer is stored before forwarding and before the user-group step
            // below, which dereferences ClientDataVar.
            mainSeqStmt.AddStatement(LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateVarExpr(_variables.ClientDataVar), GetNthInputArgument(setClientDataMethod, 0)));

            if (Utilities.GenerateOverlayVisu)
            {
                // The overlay variant hands all input arguments to the client object manager in
                // one call instead of looping over elements.
                IStatement setClientDataCall = LMHelp.CreateMethodCallStatement(LMBuilder.ParseExpression("_visuClientObjectMgr", true), "SetClientData", MethodInputArguments(setClientDataMethod));

                mainSeqStmt.AddStatement(setClientDataCall);
            }
            else
            {
                DeclareLoopVar(setClientDataMethod);
                IStatement setClientDataCall = LMHelp.CreateMethodCallStatement(CreateElementAccessInLoop(), "SetClientData", MethodInputArguments(setClientDataMethod));

                mainSeqStmt.AddStatement(CreateElementLoop(setClientDataCall));
            }

            if (bGenerateCodeForUserManagementAccess || bGenerateCodeForHotkeysWithAccessRights)
            {
                // Emits _dwLocalUserGroup :=
                // GetLocalUsergroup(ClientData^.GlobalData.CurrentUserGroupId) when input access
                // rights or hotkey access rights need it.
                var currentUserId = LMHelp.CreateVarExpr("_dwLocalUserGroup");
                var globalData = LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr(_variables.ClientDataVar), "GlobalData");
                var currentUserIdVar = LMBuilder.CreateCompoAccessExpression(null, globalData, LMHelp.CreateVarExpr("CurrentUserGroupId"));
                var currentLocalUserIdFct = LMHelp.CreateFunctionCallExpression("GetLocalUsergroup", currentUserIdVar);
                var initUserGroupStmt = LMBuilder.CreateAssignmentStatement(null, currentUserId, currentLocalUserIdFct);
                mainSeqStmt.AddStatement(initUserGroupStmt);
            }
        }

        private void GenerateGetUpdateRects(FramesMaximalElementCounterHelp framesCounter)
        {
            // Measurement id 30 brackets the whole GetUpdateRects body, and the same id is used
            // for the per-element measured calls.
            Method updateRectsMethod = _visuFb.GetMethod("GetUpdateRects");

            Debug.Assert(updateRectsMethod != null, "updateRectsMethod != null");

            updateRectsMethod.PreventRecursionWarning();
            var updateRectsSequence = updateRectsMethod.AssureImplementation(LMBuilder);

            if (Common.GenerateVisuMeasurementCode)
            {
                AddMethodMeasurementCall(updateRectsSequence, "VisuPerformanceMeasurementStart", 30);
            }

            if (Utilities.GenerateOverlayVisu)
            {
                AddElemGetUpdateRectsStatement_VisuClientObjectMgr(updateRectsSequence, updateRectsMethod);
            }
            else
            {
                AddElemGetUpdateRectsStatement_BeforeVisuClientObjectMgr(updateRectsSequence, framesCounter, updateRectsMethod);
            }

            if (Common.GenerateVisuMeasurementCode)
            {
                AddMethodMeasurementCall(updateRectsSequence, "VisuPerformanceMeasurementEnd", 30);
            }
        }

        /// <summary>
        /// Overlay variant: one call to the manager's GetUpdateRects with the method's first input
        /// argument.
        /// </summary>
        private void AddElemGetUpdateRectsStatement_VisuClientObjectMgr(ISequenceStatement2 parentStmt, Method updateRectsMethod)
        {
            Debug.Assert(parentStmt != null, "parentStmt != null");
            IExpression paramsVar = GetNthInputArgument(updateRectsMethod, 0);
            IStatement getUpdateRectsCall = LMHelp.CreateMethodCallStatement(LMBuilder.ParseExpression("_visuClientObjectMgr", true), "GetUpdateRects", DUP(paramsVar));
            parentStmt.AddStatement(getUpdateRectsCall);
        }

        /// <summary>
        /// Walks the element list in runs: each run of single-entry elements becomes one range loop
        /// that calls GetUpdateRects and adds 1 to the first input argument per element, and each
        /// other element gets a direct IElemArray[index] call followed by adding its nested element
        /// count. Example: elements S, S, C, S give a loop over 0..1, a call on IElemArray[2] plus
        /// count(C), then a loop over 3..3.
        /// </summary>
        private void AddElemGetUpdateRectsStatement_BeforeVisuClientObjectMgr(ISequenceStatement2 parentStmt, FramesMaximalElementCounterHelp framesCounter, Method updateRectsMethod)
        {
            Debug.Assert(parentStmt != null, "parentStmt != null");

            IExpression paramsVar = GetNthInputArgument(updateRectsMethod, 0);
            Debug.Assert(paramsVar != null, "indexVar != null");
            // The loop variable is declared once, and every range loop emitted below reuses it.
            DeclareLoopVar(updateRectsMethod);

            // With an empty list the inner while does not run, the break below is taken at once
            // and nothing is emitted.
            int actIdx = 0;
            do
            {
                int blockStart = actIdx;
                // Extends the current run while elements are single-entry and the end of the list
                // has not been reached.
                while ((actIdx < _context.VisualElemList.Count) && Utilities.IsSingleEntryElement(_context.VisualElemList[actIdx]))
                {
                    actIdx++;
                }
                if (actIdx > blockStart)
                {
                    IExpression elemAccess = CreateElementAccessInLoop();
                    IStatement getUpdateRectsCall = LMHelp.CreateMethodCallStatement(elemAccess, "GetUpdateRects", DUP(paramsVar));
                    if (Common.GenerateVisuElementMeasurementCode)
                    {
                        ReplaceElementCallByMeasuredCall(elemAccess, 30, ref getUpdateRectsCall);
                    }

                    IExpression increment = LMBuilder.CreateOperatorExpression(null, Operator.Add, DUP(paramsVar), LMHelp.Value_1_Literal);
                    IStatement incrementCall = LMBuilder.CreateAssignmentStatement(null, DUP(paramsVar), increment);

                    // The range is inclusive, so blockStart through actIdx - 1 covers exactly the
                    // elements of the run.
                    parentStmt.AddStatement(CreateRangeElementLoop(LMHelp.CreateSequenceStatement(getUpdateRectsCall, incrementCall), blockStart, actIdx - 1));
                }
                // Ends once a trailing run reaches the end of the list, so no index past the end
                // is read.
                if (actIdx >= _context.VisualElemList.Count)
                {
                    break;
                }

                IVisualElem elem = _context.VisualElemList[actIdx];

                if (!Utilities.IsSingleEntryElement(elem))
                {
                    IExpression elemAccess = LMBuilder.CreateIndexAccessExpression(null, LMHelp.CreateVarExpr("IElemArray"),
                                                              LMBuilder.CreateLiteralExpression(null, actIdx));

                    IStatement getUpdateRectsCall = LMHelp.CreateMethodCallStatement(elemAccess, "GetUpdateRects", DUP(paramsVar));
                    if (Common.GenerateVisuElementMeasurementCode)
                    {
                        ReplaceElementCallByMeasuredCall(elemAccess, 30, ref getUpdateRectsCall);
                    }
                    parentStmt.AddStatement(getUpdateRectsCall);

                    // The argument advances by the element together with all its nested elements,
                    // keeping it aligned with the next element's position.
                    IExpression getNestedElementCount = GetNestedElementCount(elem, framesCounter);
                    IExpression increment = LMBuilder.CreateOperatorExpression(null, Operator.Add, DUP(paramsVar), getNestedElementCount);
                    parentStmt.AddStatement(LMBuilder.CreateAssignmentStatement(null, DUP(paramsVar), increment));

                    // Stepping past the complex element guarantees progress, so the do-while
                    // always ends.
                    actIdx++; // increment for the complex element itself
                }

            } while (actIdx < _context.VisualElemList.Count);
        }

        /// <summary>
        /// Get the total number of visualization elements nested insite the specified <c>elem</c>.
        /// </summary>
        private IExpression GetNestedElementCount(IVisualElem elem, FramesMaximalElementCounterHelp framesCounter)
        {
            // Frames take their count from framesCounter; an element that is IVisualElem5 with a
            // nested array counts itself plus one per single-entry child plus the recursive count
            // of every other child; anything else counts as 1. Example: children S, S, X, where X
            // has no nested array, give the expression 1 + 3.
            Debug.Assert(elem != null, "elem != null");
            Debug.Assert((framesCounter != null), "framesCounter != null");

            if (elem.IsFrame)
            {
                return framesCounter.GetMaxElementCount(elem);
            }

            var complexElem = elem as IVisualElem5;

            IVisualElem[] nestedElems = complexElem?.NestedElements;
            if (nestedElems != null)
            {
                // Starts at 1 for the element itself, and single-entry children are folded into
                // this literal rather than adding separate terms.
                int reducible = 1;
                var increments = new List<IExpression>();
                foreach (IVisualElem nestedElem in nestedElems)
                {
                    if (Utilities.IsSingleEntryElement(nestedElem))
                    {
                        reducible += 1;
                    }
                    else
                    {
                        increments.Add(GetNestedElementCount(nestedElem, framesCounter));
                    }
                }

                increments.Add(LMBuilder.CreateLiteralExpression(null, reducible));
                // When all children are single-entry (or the array is empty) only the literal
                // remains and is returned as is, without an addition expression.
                if (increments.Count == 1)
                {
                    return increments[0];
                }
                return LMBuilder.CreateOperatorExpression(null, Operator.Add, increments);
            }

            return LMHelp.Value_1_Literal;
        }

        // update for #23911
        private void GeneratePaint(bool bGenerateCodeForUserManagementAccess)
        {
            // Fills Paint: background drawing first, then element painting, with measurement id 10
            // around the background and id 11 around the element painting.
            Method paintMethod = _visuFb.GetMethod("Paint");

            Debug.Assert(paintMethod != null, "paintMethod != null");

            paintMethod.PreventRecursionWarning();

            var paintSequence = paintMethod.AssureImplementation(LMBuilder);

            if (Common.GenerateVisuMeasurementCode)
            {
                AddMethodMeasurementCall(paintSequence, "VisuPerformanceMeasurementStart", 10);
            }
            if (CompilerVersions.GE_V35_11)
            {
                // The BOOL variables are declared only for the compiler versions that use them:
                // 3.5.11 for the deactivated-parent look and 3.5.12 for inactive antialiasing.
                paintMethod.DeclareVariable(VarInfo.Create(DEACTIVEPARENT_LOOK, "BOOL"));
            }
            if (CompilerVersions.GE_V35_12)
            {
                paintMethod.DeclareVariable(VarInfo.Create(ANTIALIASING_INACTIVE, "BOOL")); // CAA V3.5 SP12, #23911
            }

            paintSequence.AddStatement(GeneratePaintBackgroundCode(paintMethod));

            // The element paint statement is built here but appended only after the id 10 end and
            // id 11 start markers, so it falls inside the id 11 measurement.
            IStatement loopBody;

            if (Utilities.GenerateOverlayVisu)
            {
                loopBody = GenerateElemPaintStatement_VisuClientObjectMgr();
            }
            else
            {
                loopBody = GeneratePaintStatement_BeforeVisuClientObjectMgr(bGenerateCodeForUserManagementAccess, paintMethod);
            }

            if (Common.GenerateVisuMeasurementCode)
            {
                AddMethodMeasurementCall(paintSequence, "VisuPerformanceMeasurementEnd", 10);
            }

            if (Common.GenerateVisuMeasurementCode)
            {
                AddMethodMeasurementCall(paintSequence, "VisuPerformanceMeasurementStart", 11);
            }

            paintSequence.AddStatement(loopBody);

            if (Common.GenerateVisuMeasurementCode)
            {
                AddMethodMeasurementCall(paintSequence, "VisuPerformanceMeasurementEnd", 11);
            }
        }
    }
}
