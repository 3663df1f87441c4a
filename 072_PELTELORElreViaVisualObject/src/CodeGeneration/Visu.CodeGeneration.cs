/*
 * Builds the language-model statements that a generated visualization block runs to paint its
 * elements. GeneratePaintStatement_BeforeVisuClientObjectMgr starts from one Paint call on the
 * current element and wraps it in layers in a fixed order: antialiasing save and restore,
 * performance measurement, then access checks or the deactivated look, and finally the element
 * loop. Which layers are added depends on compiler, profile and element-base version checks and on
 * flags in _context and Common. GenerateElemPaintStatement_VisuClientObjectMgr builds the separate
 * paint call on _visuClientObjectMgr. The helpers share LOOP_VAR and declare working variables
 * such as _pdata on _visuFb.
 */
using _3S.ElreVia.VisualObject;
using _3S.ElreVia.VisualElem;
using System;
using System.Collections.Generic;
using System.Diagnostics;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.LanguageModelUtilities;
using _3S.ElreVia.ObjectManagerUtilities;
using _3S.ElreVia.POUObject;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    internal partial class CodeGenerationVisu
    {
        /// <summary>
        /// The profile version decides the call: from GE_V35_16 on, the PAINT_WITH_BACKGROUND
        /// method gets dwFlags, the address of TEMP_BACKGROUND_VAR and the top-layer expression;
        /// otherwise a plain Paint(dwFlags) is emitted.
        /// </summary>
        private IStatement GenerateElemPaintStatement_VisuClientObjectMgr()
        {
            if(VisualizationProfileVersions.GE_V35_16)
            {
                return LMHelp.CreateMethodCallStatement(
                    LMBuilder.ParseExpression("_visuClientObjectMgr", true),
                    PAINT_WITH_BACKGROUND,
                    LMHelp.CreateVarExpr("dwFlags"),
                    LMBuilder.CreateOperatorExpression(null, Operator.ADDRESS_OF, DUP(LMHelp.CreateVarExpr(TEMP_BACKGROUND_VAR))),
                    GenerateTopLayerExpression()
                );
            }  else
            {
                return LMHelp.CreateMethodCallStatement(LMBuilder.ParseExpression("_visuClientObjectMgr", true), "Paint", LMHelp.CreateVarExpr("dwFlags"));
            }

        }

        /// <summary>
        /// Returns the loop from CreateElementLoop whose body paints the current element, passing
        /// the paint method's own INPUT variables in declaration order;
        /// bGenerateCodeForUserManagementAccess adds visibility and input access checks.
        /// </summary>
        private IStatement GeneratePaintStatement_BeforeVisuClientObjectMgr(bool bGenerateCodeForUserManagementAccess, Method paintMethod)
        {
            // Runs first so the loop variable exists in paintMethod before the element access and
            // the per-element checks below refer to LOOP_VAR.
            DeclareLoopVar(paintMethod);

            // The same elemAccess also feeds the measurement calls and the ElementInfo query, so
            // all of them address the element being painted.
            IExpression elemAccess = CreateElementAccessInLoop();
            IStatement paintCall = LMHelp.CreateMethodCallStatement(elemAccess, "Paint", MethodInputArguments(paintMethod));

            // Needs compiler V3.5.12 or later and the context's InactiveAntialiasing flag;
            // paintCall is replaced by a sequence, so every later wrapper encloses it.
            if (CompilerVersions.GE_V35_12 && _context.InactiveAntialiasing)
            {
                 List<IStatement> statements = new List<IStatement>();
                if(Utilities.GetCurrentVisuElemBaseVersion() >= new Version(3, 5, 12, 0))
                {
                    IExpression currentClientdata = LMBuilder.CreateVariableExpression(null, "_pCurrentClientData");
                    IExpression deRefClientData = LMBuilder.CreateDeRefAccessExpression(null, currentClientdata);

                    IVariableExpression2 paintBufferVar = LMBuilder.CreateVariableExpression(null, "PaintBuffer");
                    IExpression paintBufferCompoAccess = LMBuilder.CreateCompoAccessExpression(null, deRefClientData, paintBufferVar);
                    IExpression derefPaintBuffer = LMBuilder.CreateOperatorExpression(null, Operator.ADDRESS_OF, paintBufferCompoAccess);
                    IExpression callArg = LMHelp.CreateVariableArrayAccess("_axGenAntialisingInactive", LOOP_VAR);

                    // Built as a call statement only to take its expression on the next line; the
                    // generated code stores the setter's return value in ANTIALIASING_INACTIVE,
                    // passing this element's entry _axGenAntialisingInactive[LOOP_VAR] and the
                    // paint buffer address.
                    IStatement savePreviousAntialiasing = LMHelp.CreateFunctionCallStatement("_pCurrentClientData^.GlobalData.DrawingContext.SetAntialiasingInactive", callArg, derefPaintBuffer);
                    savePreviousAntialiasing = LMBuilder.CreateAssignmentStatement(null, LMBuilder.CreateVariableExpression(null, ANTIALIASING_INACTIVE), ((IExpressionStatement)savePreviousAntialiasing).Expr);

                    // After Paint, the stored value goes back through the same setter, so the
                    // setting saved before this element is put back once it is painted.
                    IStatement restorePreviousAntialiasing = LMHelp.CreateFunctionCallStatement("_pCurrentClientData^.GlobalData.DrawingContext.SetAntialiasingInactive",
                        LMBuilder.CreateVariableExpression(null, ANTIALIASING_INACTIVE), derefPaintBuffer);

                    statements.Add(savePreviousAntialiasing);
                    statements.Add(paintCall);
                    statements.Add(restorePreviousAntialiasing);
                }
                else
                {
                    statements.Add(paintCall);
                    // The message is placed after the Paint call with warning severity.
                    IStatement warning = LMHelp.CreateMessageStatement(Strings.InactiveAntialiasing_LT3_5_12_0_Warning, Severity.Warning, true);
                    statements.Add(warning);
                }
                paintCall = LMBuilder.CreateSequenceStatement(null, statements);
            }

            // The measurement brackets paintCall as it stands now, so it times the antialiasing
            // calls too but not the access checks added below.
            if (Common.GenerateVisuElementMeasurementCode)
            {
                ReplaceElementCallByMeasuredCall(elemAccess, 10, ref paintCall);
            }

            // With user management, V3.5.4 and later compilers use the deactivated-look wrapper
            // with access checks; older ones only guard Paint with HasVisibilityAccess(-1,
            // LOOP_VAR).
            if (bGenerateCodeForUserManagementAccess)
            {
                if (CompilerVersions.GE_V35_4)
                {
                    paintCall = PaintStatementWithDeactiveLook(paintCall, elemAccess, true);
                }
                else
                {
                    IExpression condition = LMHelp.CreateFunctionCallExpression("HasVisibilityAccess", LMBuilder.CreateLiteralExpression(null, -1L), LMHelp.CreateVarExpr(LOOP_VAR));

                    ISequenceStatement2 top = LMHelp.CreateSequenceStatement();
                    ISequenceStatement2 ifAccess = LMHelp.CreateSequenceStatement();
                    ifAccess.AddStatement(paintCall);

                    top.AddStatement(LMBuilder.CreateIfStatement(null, condition, ifAccess));
                    paintCall = top;
                }
            }
            else if (CompilerVersions.GE_V35_4)
            {
                // Without user management, newer compilers still get the deactivated-look wrapper,
                // only without access checks; older compilers keep paintCall as it is.
                paintCall = PaintStatementWithDeactiveLook(paintCall, elemAccess, false);
            }

            return CreateElementLoop(paintCall);
        }

        /// <summary>
        /// If the visual manager settings ask for grayed-out deactivated elements, the element is
        /// queried through ElementInfo and painted with the deactive look when it reports
        /// deactivation or, with user management, lacks input access. Otherwise call is returned
        /// alone or behind the visibility check.
        /// </summary>
        private ISequenceStatement2 PaintStatementWithDeactiveLook(IStatement call, IExpression elemAccess, bool bWithUserManagement)
        {
            ISequenceStatement2 contentSeq = LMHelp.CreateSequenceStatement();

            // dwParam1 carries the deactivated flag as BIT from V3.5.5 on and as DWORD before;
            // this type drives the BOOL conversions in both directions.
            TypeClass deactivedLookType = TypeClass.BIT;
            if (!CompilerVersions.GE_V35_5)
            {
                deactivedLookType = TypeClass.DWORD;
            }

            // Starts as true, so gray-out code is generated unless a visual manager with
            // IVisualManagerViewSettings13 is found that turns it off.
            bool bPaintDeactiveElementsGrayedOut = true;
            Guid targetGuid = Guid.Empty;
            int projectHandle;

            // A visual object without a parent object takes the primary project and its single
            // application; otherwise the application is looked up for this object in its own
            // project.
            if (APEnvironment.ObjectMgr.GetMetaObjectStub(_context.VisualObject.MetaObject.ProjectHandle, _context.VisualObject.MetaObject.ObjectGuid).ParentObjectGuid == Guid.Empty)//Auf Top Level
            {
                projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                targetGuid = Utilities.GetSingleApplicationGuid(projectHandle);
            }
            else
            {
                projectHandle = _context.VisualObject.MetaObject.ProjectHandle;
                targetGuid = Utilities.GetApplicationGuid(projectHandle, _context.VisualObject.MetaObject.ObjectGuid);
            }

            if (targetGuid != Guid.Empty)
            {
                IVisualManagerObject deviceVisual = Utilities.FindAccordingVisualManager(projectHandle, targetGuid);
                // Only IVisualManagerViewSettings13 exposes the setting; any other settings type,
                // or no manager at all, keeps the default true.
                if (deviceVisual != null && deviceVisual.ViewSettings is IVisualManagerViewSettings13)
                {
                    bPaintDeactiveElementsGrayedOut = ((IVisualManagerViewSettings13)deviceVisual.ViewSettings).PaintDeactiveElementsGrayedOut;
                }
            }
            else
            {
                bPaintDeactiveElementsGrayedOut = true;
            }

            if (bPaintDeactiveElementsGrayedOut)
            {
                // ElementInfo receives the address of _pdata, and dwParam1 is read from it
                // afterwards.
                _visuFb.DeclareVariable(VarInfo.Create("_pdata", "VisuElems.Visu_StructElementInfo"));

                IExpression requestedInfoAccess = LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr("_pdata"), LMHelp.CreateVarExpr("iRequestedInfo"));
                IExpression requestedInfoRhs = LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr("VisuElems"), LMHelp.CreateVarExpr("VISU_ELEMINFO_GET_DRAW_DEACTIVATED"));
                IStatement requestedInfoAssign = LMBuilder.CreateAssignmentStatement(null, requestedInfoAccess, requestedInfoRhs);

                IExpression infoAccess = LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr("_pdata"), LMHelp.CreateVarExpr("dwParam1"));


                // dwParam1 is set to FALSE, converted to the flag type, before the query, so the
                // condition reads FALSE unless ElementInfo writes the field.
                IExpression augRhs = LMHelp.Builder.CreateConversionExpression(null, TypeClass.BOOL, deactivedLookType, LMBuilder.CreateLiteralExpression(null, false));
                IStatement augActive = LMBuilder.CreateAssignmentStatement(null, infoAccess, augRhs);

                IStatement getInfo = LMHelp.CreateMethodCallStatement(
                    elemAccess,
                    "ElementInfo",
                    LMBuilder.CreateOperatorExpression(null, Operator.ADDRESS_OF, LMHelp.CreateVarExpr("_pdata")));

                IExpression cond;
                // With user management the condition is NOT HasInputAccess(-1, LOOP_VAR) OR the
                // flag; without it, only the flag counts.
                if (bWithUserManagement)
                {
                    IExpression hasInputAccessExpr = LMHelp.CreateFunctionCallExpression("HasInputAccess", LMBuilder.CreateLiteralExpression(null, -1L), LMHelp.CreateVarExpr(LOOP_VAR));
                    IExpression hasInputAccessTerm = LMBuilder.CreateOperatorExpression(null, Operator.LOGICAL_NOT, hasInputAccessExpr);
                    IExpression overlappingVariableAccess = LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr("_pdata"), LMHelp.CreateVarExpr("dwParam1"));
                    IExpression overlappingVariableRhs = LMHelp.Builder.CreateConversionExpression(null, deactivedLookType, TypeClass.BOOL, overlappingVariableAccess);
                    cond = LMBuilder.CreateOperatorExpression(null, Operator.LOGICAL_OR, hasInputAccessTerm, overlappingVariableRhs);
                }
                else
                {
                    IExpression overlappingVariableAccess = LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr("_pdata"), LMHelp.CreateVarExpr("dwParam1"));
                    IExpression overlappingVariableRhs = LMHelp.Builder.CreateConversionExpression(null, deactivedLookType, TypeClass.BOOL, overlappingVariableAccess);
                    cond = overlappingVariableRhs;
                }



                ISequenceStatement2 mainIfSeq = LMHelp.CreateSequenceStatement();
                IExpression cApplicationGlobalData = LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr("_pCurrentClientData"), LMHelp.CreateVarExpr("GlobalData"));
                IExpression cDrawingContext = LMBuilder.CreateCompoAccessExpression(null, cApplicationGlobalData, LMHelp.CreateVarExpr("DrawingContext"));

                IStatement setDeactive = LMHelp.CreateFunctionCallStatement("_pCurrentClientData^.GlobalData.DrawingContext.SetElementLookDeactive", LMBuilder.CreateLiteralExpression(null, true));
                IStatement setNotDeactive = LMHelp.CreateFunctionCallStatement("_pCurrentClientData^.GlobalData.DrawingContext.SetElementLookDeactive", LMBuilder.CreateLiteralExpression(null, false));

                // From V3.5.11 the current look is saved in DEACTIVEPARENT_LOOK, and after
                // painting it is reset only if the saved value was FALSE. Example: a parent
                // already drawn deactive saves TRUE, so the look stays deactive after its child is
                // painted.
                if (CompilerVersions.GE_V35_11)
                {
                    IExpression getDeactive = LMHelp.CreateFunctionCallExpression("_pCurrentClientData^.GlobalData.DrawingContext.GetElementLookDeactive");
                    IStatement saveAndSetDeactive = LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateVarExpr(DEACTIVEPARENT_LOOK), getDeactive);
                    mainIfSeq.AddStatement(saveAndSetDeactive);

                    ISequenceStatement2 elseIfSeq = LMHelp.CreateSequenceStatement();
                    elseIfSeq.AddStatement(setNotDeactive);

                    IExpression condSetReset = LMBuilder.CreateOperatorExpression(null, Operator.EQUAL, LMHelp.CreateVarExpr(DEACTIVEPARENT_LOOK), LMBuilder.CreateLiteralExpression(null, false));
                    setNotDeactive = LMBuilder.CreateIfStatement(null, condSetReset, elseIfSeq);
                }
                // Order is set deactive, paint, then restore, so only this element's drawing uses
                // the deactive look.
                mainIfSeq.AddStatement(setDeactive);
                mainIfSeq.AddStatement(call);
                mainIfSeq.AddStatement(setNotDeactive);


                // When the condition is false the element is painted with the look left unchanged.
                ISequenceStatement2 elseIfSeq2 = LMHelp.CreateSequenceStatement();
                elseIfSeq2.AddStatement(call);

                ISequenceStatement2 ifSeq2 = LMHelp.CreateSequenceStatement();
                ifSeq2.AddStatement((IIfStatement)LMBuilder.CreateIfStatement(null, cond, mainIfSeq, elseIfSeq2));

                // The request code and the FALSE reset must come before ElementInfo, and the
                // branch must come after it, because the branch reads what ElementInfo wrote.
                ISequenceStatement2 ifSeq = LMHelp.CreateSequenceStatement();
                ifSeq.AddStatement(requestedInfoAssign);
                ifSeq.AddStatement(augActive);
                ifSeq.AddStatement(getInfo);
                ifSeq.AddStatement(ifSeq2);

                // With user management the whole block, ElementInfo query included, is guarded by
                // HasVisibilityAccess, so an element without visibility access is neither queried
                // nor painted.
                if (!bWithUserManagement)
                {
                    contentSeq.AddStatement(ifSeq);
                    return contentSeq;
                }
                else //Hier wird Zugriff auf Benutzerverwaltung geprft 
                {
                    IExpression access = LMHelp.CreateFunctionCallExpression("HasVisibilityAccess", LMBuilder.CreateLiteralExpression(null, -1L), LMHelp.CreateVarExpr(LOOP_VAR));
                    contentSeq.AddStatement(LMBuilder.CreateIfStatement(null, access, ifSeq));
                }
            }
            else
            {
                // Gray-out is off: call is returned unchanged, or only behind the visibility
                // check.
                if (!bWithUserManagement)
                {
                    contentSeq.AddStatement(call);
                    return contentSeq;
                }
                else
                {
                    IExpression access = LMHelp.CreateFunctionCallExpression("HasVisibilityAccess", LMBuilder.CreateLiteralExpression(null, -1L), LMHelp.CreateVarExpr(LOOP_VAR));
                    ISequenceStatement2 ifSeq = LMHelp.CreateSequenceStatement();
                    ifSeq.AddStatement(call);
                    contentSeq.AddStatement(LMBuilder.CreateIfStatement(null, access, ifSeq));
                }
            }
            return contentSeq;
        }

        /// <summary>
        /// Appends a call to methodName with the dereferenced this, the literal 2 and methodIdent;
        /// element measurement in ReplaceElementCallByMeasuredCall passes 1 instead.
        /// </summary>
        private void AddMethodMeasurementCall(ISequenceStatement2 sequence, string methodName, int methodIdent)
        {
            Debug.Assert(sequence != null, "sequence != null");
            Debug.Assert(methodName != null, "methodName != null");

            sequence.AddStatement(LMHelp.CreateFunctionCallStatement(
                methodName,
                DUP(LMHelp.ThisDeref),
                LMBuilder.CreateLiteralExpression(null, 2L),
                LMBuilder.CreateLiteralExpression(null, (long)methodIdent)
            ));
        }

        /// <summary>
        /// Wraps call in a start call, the original statement and an end call, each with the same
        /// element, the literal 1 and methodIdent; through ref the caller's variable then holds the
        /// new sequence.
        /// </summary>
        private void ReplaceElementCallByMeasuredCall(IExpression elemAccess, int methodIdent, ref IStatement call)
        {
            Debug.Assert(elemAccess != null, "elemAccess != null");
            Debug.Assert(call != null, "call != null");

            ISequenceStatement2 measuredCall = LMHelp.CreateSequenceStatement();
            measuredCall.AddStatement(LMHelp.CreateFunctionCallStatement(
                "VisuPerformanceMeasurementStart",
                DUP(elemAccess),
                LMBuilder.CreateLiteralExpression(null, 1L),
                LMBuilder.CreateLiteralExpression(null, (long)methodIdent)
            ));
            measuredCall.AddStatement(call);
            measuredCall.AddStatement(LMHelp.CreateFunctionCallStatement(
                "VisuPerformanceMeasurementEnd",
                DUP(elemAccess),
                LMBuilder.CreateLiteralExpression(null, 1L),
                LMBuilder.CreateLiteralExpression(null, (long)methodIdent)
            ));
            call = measuredCall;
        }

        /// <summary>
        /// Yields lazily, in the order of method.Variables, a fresh variable expression for each
        /// INPUT variable and skips every other kind, so each enumeration builds new expressions.
        /// </summary>
        private IEnumerable<IExpression> MethodInputArguments(Method method)
        {
            Debug.Assert(method != null, "method != null");

            foreach (VarInfo varInfo in method.Variables)
            {
                if (varInfo.vartype == Operator.INPUT)
                {
                    yield return LMHelp.CreateVarExpr(varInfo.name);
                }
            }
        }

        /// <summary>
        /// index counts only INPUT variables, from zero. Example: variables (input a, output b,
        /// input c) with index 1 give c; a negative index or one past the last input gives null.
        /// </summary>
        private IExpression GetNthInputArgument(Method method, int index)
        {
            Debug.Assert(method != null, "method != null");

            int count = 0;
            foreach (IExpression varExpr in MethodInputArguments(method))
            {
                if (count == index)
                {
                    return varExpr;
                }
                count++;
            }
            return null;
        }

    }
}
