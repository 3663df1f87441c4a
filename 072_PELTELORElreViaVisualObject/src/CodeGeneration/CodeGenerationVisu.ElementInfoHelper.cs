/*
 * Generates the body of an element-info method as language-model statements, answering requests
 * that arrive through the method's first input argument. The constructor declares the helper
 * variables the generated code needs and caches that argument. GetResult then sets a default
 * return code and builds a CASE on the argument's iRequestedInfo, adding one branch per supported
 * request kind according to compiler and visualization profile version checks. Any unmatched
 * request falls into an ELSE built from the data-source and visibility handlers at the end of the
 * class.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using _3S.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	internal partial class CodeGenerationVisu
	{
		private partial class ElementInfoHelper
		{
			/// <summary>
			/// Debug.Assert checks run only in debug builds, so release builds rely on callers
			/// passing non-null arguments.
			/// </summary>
			public ElementInfoHelper(CodeGenerationVisu codeGen, Method method, IEnumerable<string> updateExpressions)
			{
				Debug.Assert(codeGen != null, "codeGen != null");
				Debug.Assert(method != null, "method != null");
				Debug.Assert(updateExpressions != null, "updateExpressions != null");
				_codeGen = codeGen;
				_method = method;
				_updateExpressions = updateExpressions;
				_elemInfoIdents = _codeGen._context.Identifiers.ElementInfoIdentifiers;
				// These locals are declared once per method here, before any case is built,
				// because the generated branches below assign to BOOL_VAR and ITEM_STRING.
				_method.DeclareVariable(VarInfo.Create(POINTER_TO_STRING, "POINTER TO STRING(255)"));
				_method.DeclareVariable(VarInfo.Create(ITEM_STRING, "STRING(255)"));
				_method.DeclareVariable(VarInfo.Create(BOOL_VAR, "BOOL"));
				// TEMP_STRUCT is declared only from V35_4, the same version gate that enables the
				// dialog-related cases in GetResult.
				if (CompilerVersions.GE_V35_4)
				{
					_method.DeclareVariable(VarInfo.Create(TEMP_STRUCT, "POINTER TO VisuElems.Visu_StructInputDialog"));
				}
				// The request parameter is the method's first input argument, index 0.
				_paramExpr = codeGen.GetNthInputArgument(_method, 0);
				Debug.Assert(_paramExpr != null, "_paramExpr != null");
			}

			/// <summary>
			/// Returns a sequence that first assigns ResultServiceUnknown and then runs the CASE,
			/// so a request that no branch handles, and the ELSE path which never assigns
			/// ReturnValue, still return that code.
			/// </summary>
			internal IStatement GetResult()
			{
				var mainBlockStmt = LMHelp.CreateSequenceStatement();
				mainBlockStmt.AddStatement(LMBuilder.CreateAssignmentStatement(null, ReturnValue, LMHelp.CreateObjectExpression(_elemInfoIdents.ResultServiceUnknown)));
				var cases = new List<ICase>();
				cases.Add(GetMaxSubElementCount());
				cases.Add(GetSetFramePath());
				if (CompilerVersions.GE_V35_4)
				{
					// The three V35_4 builders may return null, in which case no branch is added
					// for that request kind.
					var c = GetNestedEditElement();
					if (c != null)
					{
						cases.Add(c);
					}
					var dc = SetDialogFlags();
					if (dc != null)
					{
						cases.Add(dc);
					}
					var sdiv = SetDialogInterfaceValues();
					if (sdiv != null)
					{
						cases.Add(sdiv);
					}
				}
				if (CompilerVersions.GE_V35_5)
				{
					cases.Add(GetMouseDownHandlingInfo());
				}

				var isDialog = Utilities.IsDialogVisualization(_codeGen._usage);
				// The default-init case is added only for dialog visualizations that have at least
				// one interface variable and a V35_6 profile.
				if (isDialog && _codeGen._context.InterfaceInfo != null && _codeGen._context.InterfaceInfo.Variables.Length > 0 && VisualizationProfileVersions.GE_V35_6)
				{
					cases.Add(GetDialogStructDefaultInit());
				}
				if (VisualizationProfileVersions.GE_V35_11)
				{
					if (isDialog && _codeGen._bDialogIsOpaque)
					{
						cases.Add(GetDialogIsOpaque(true));
					}
				}
				if (VisualizationProfileVersions.GE_V35_9)
				{
					cases.Add(GetDialogMemorySize());
				}
				if (VisualizationProfileVersions.GE_V35_13)
				{
					// From V35_13 the visual object can add its own request branches, which are
					// appended after the built-in ones.
					cases.AddRange(_codeGen._context.VisualObject.GetAdditionalElementInfoStatements(_codeGen._context, Param));
				}
				if (VisualizationProfileVersions.GE_V35_16 && Utilities.GenerateOverlayVisu)
				{
					cases.AddRange(_codeGen._context.VisualObject.GetClientObjectInfoStatements(_codeGen._context, Param));
				}
				// Both version branches build the same CASE on iRequestedInfo and differ only in
				// which statement list is used as its ELSE.
				if (VisualizationProfileVersions.GE_V35_10)
				{
					var visibilityStmt = GetVisibilityAndDatasourcesHandling();
					var expr = LMHelp.CreateDerefCompo(Param, "iRequestedInfo");
					mainBlockStmt.AddStatement(LMBuilder.CreateCaseStatement(null, expr, cases, visibilityStmt));
				}
				else
				{
					var visibilityStmt = GetVisibilityAndDataserverHandling_Obsolete();
					var expr = LMHelp.CreateDerefCompo(Param, "iRequestedInfo");
					mainBlockStmt.AddStatement(LMBuilder.CreateCaseStatement(null, expr, cases, visibilityStmt));
				}
				return mainBlockStmt;
			}

			/// <summary>
			/// Handles the IsDialogOpaque request by writing 1 or 0 into dwParam1 and returning
			/// ResultOk; GetResult only calls this with true.
			/// </summary>
			private ICase GetDialogIsOpaque(bool bDialogIsOpaque)
			{
				var caseStmt = LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateDerefCompo(Param, "dwParam1"), LMBuilder.CreateLiteralExpression(null, bDialogIsOpaque ? 1 : 0));
				var returnStmt = LMBuilder.CreateAssignmentStatement(null, ReturnValue, LMHelp.CreateObjectExpression(_elemInfoIdents.ResultOk));
				return CreateCase(_elemInfoIdents.IsDialogOpaque, LMHelp.CreateSequenceStatement(caseStmt, returnStmt));
			}

			/// <summary>
			/// Declares a pointer of the dialog struct type, loads it from dwParam1 and calls
			/// FB_Init on the dereferenced pointer with TRUE and FALSE.
			/// </summary>
			private ICase GetDialogStructDefaultInit()
			{
				_method.DeclareVariable(VarInfo.Create(DIALOG_STRUCT_PTR, string.Format("POINTER TO {0}", _codeGen.DialogStructType())));
				IExpression pDialogStruct = LMHelp.CreateVarExpr(DIALOG_STRUCT_PTR);
				var assignPtrStmt = LMBuilder.CreateAssignmentStatement(null, pDialogStruct, LMHelp.CreateDerefCompo(Param, "dwParam1"));
				// The pointer expression is already used as the assignment target, so the
				// dereference gets its own node through DUP.
				var fbInitStmt = LMHelp.CreateMethodCallStatement(LMBuilder.CreateDeRefAccessExpression(null, DUP(pDialogStruct)), "FB_Init", LMHelp.Value_TRUE_Literal, LMHelp.Value_FALSE_Literal);
				return CreateCase(_elemInfoIdents.DialogStructDefaultInit, LMHelp.CreateSequenceStatement(assignPtrStmt, fbInitStmt));
			}

			/// <summary>
			/// Reports SIZEOF(THIS^) to the caller through dwParam1.
			/// </summary>
			private ICase GetDialogMemorySize()
			{
				var caseStmt = LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateDerefCompo(Param, "dwParam1"), LMBuilder.CreateOperatorExpression(null, Operator.SizeOf, LMHelp.ThisDeref));

				var returnStmt = LMBuilder.CreateAssignmentStatement(null, ReturnValue, LMHelp.CreateObjectExpression(_elemInfoIdents.ResultOk));
				return CreateCase(_elemInfoIdents.GetDialogMemorySize, LMHelp.CreateSequenceStatement(caseStmt, returnStmt));
			}

			/// <summary>
			/// Builds the common branch body: dwParam2 receives REF of the given variable and the
			/// result is ResultOk.
			/// </summary>
			private ISequenceStatement2 GetMouseDownHandlingInnerCaseContent(string resultVar)
			{
				var code = LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateDerefCompo(Param, "dwParam2"), LMHelp.CreateOperatorExpression(null, Operator.Ref, LMHelp.CreateVarExpr(resultVar)));

				var returnStmt = LMBuilder.CreateAssignmentStatement(null, ReturnValue, LMHelp.CreateObjectExpression(_elemInfoIdents.ResultOk));
				return LMHelp.CreateSequenceStatement(code, returnStmt);
			}

			/// <summary>
			/// Builds a nested CASE on dwParam1 with one branch per group, keyed by the group's
			/// number, that returns the address of that group's mouse-down variable.
			/// </summary>
			private ICase GetMouseDownHandlingInfo()
			{
				var allGroups = _codeGen.CollectAllGroups();
				var innerCases = new List<ICase>();
				foreach (var e in allGroups)
				{
					// Each group's result variable name is derived from its instance name.
					var resultVar = VisuFbVariables.HandleMouseDownNestedVariable(e.Item1.InstanceName);
					innerCases.Add(CreateCase(LMBuilder.CreateLiteralExpression(null, e.Item2), GetMouseDownHandlingInnerCaseContent(resultVar)));
				}

				// -1 converted from BigInt to DWord is 16#FFFFFFFF, so dwParam1 equal to that
				// value selects the top-level info, and any other unmatched value returns
				// ResultServiceParam.
				var ifConditionExpr = LMBuilder.CreateOperatorExpression(null, Operator.Equality, LMBuilder.CreateConversionExpression(null, TypeClass.BigInt, TypeClass.DWord, LMBuilder.CreateLiteralExpression(null, -1)), LMHelp.CreateDerefCompo(Param, "dwParam1"));
				var ifStmt = LMBuilder.CreateIfStatement(null, ifConditionExpr,
					LMHelp.CreateSequenceStatement(GetMouseDownHandlingInnerCaseContent("HandleMousedownInfoToplevel")),
					LMHelp.CreateSequenceStatement(LMBuilder.CreateAssignmentStatement(null, ReturnValue, LMHelp.CreateObjectExpression(_elemInfoIdents.ResultServiceParam))));

				var code = LMHelp.CreateSequenceStatement(LMBuilder.CreateCaseStatement(null, LMHelp.CreateDerefCompo(Param, "dwParam1"), innerCases, LMHelp.CreateSequenceStatement(ifStmt)));

				return CreateCase(_elemInfoIdents.MouseDownHandlingInfo, code);
			}

			/// <summary>
			/// Each overload reduces its label to an expression and passes it to the expression
			/// overload; a string becomes a named constant, an int a literal.
			/// </summary>
			private ICase CreateCase(string labelConst, ISequenceStatement2 code)
			{
				Debug.Assert(labelConst != null, "labelConst != null");
				Debug.Assert(code != null, "code != null");
				return CreateCase(LMHelp.CreateObjectExpression(labelConst), code);
			}

			private ICase CreateCase(int caseValue, ISequenceStatement2 code)
			{
				Debug.Assert(code != null, "code != null");
				return CreateCase(LMBuilder.CreateLiteralExpression(null, caseValue), code);
			}

			/// <summary>
			/// Every case created here carries exactly one label.
			/// </summary>
			private ICase CreateCase(IExpression labelExpr, ISequenceStatement2 code)
			{
				Debug.Assert(labelExpr != null, "labelExpr != null");
				Debug.Assert(code != null, "code != null");
				var labelStmt = LMBuilder.CreateCaseLabelStatement(null, new List<IExpression> { labelExpr });
				return LMBuilder.CreateCase(labelStmt, code);
			}

			/// <summary>
			/// Each further use of an expression already placed in the tree goes through DUP rather
			/// than inserting the same expression object again.
			/// </summary>
			private T DUP<T>(T expr) where T : IExprement
			{
				return _codeGen.DUP(expr);
			}

			/// <summary>
			/// Builds the ELSE statements of the main CASE: data-source configuration handling and,
			/// for visibility requests, activation of data-source variables followed by forwarding
			/// the request.
			/// </summary>
			private ISequenceStatement2 GetVisibilityAndDatasourcesHandling()
			{
				var dataSourcesExpression = LMBuilder.CreateCompoAccessExpression(null,
								LMHelp.CreateVarExpr(Common.GVL_DATASOURCESINTERN),
								LMHelp.CreateVarExpr("g_Datasources"));
				var ifDefinedExpr = LMBuilder.CreateDefinedExpression(null,
					LMBuilder.CreateVariableReference(null, dataSourcesExpression));
				var requestedInfoExpr = LMHelp.CreateDerefCompo(Param, "dwParam1");


				// dwParam1 values 0 and 1 call BeginDataConfiguration with TRUE and FALSE, and 2
				// calls EndDataConfiguration; other values do nothing.
				var nestedCases = new List<ICase>();
				var bdc = LMHelp.CreateMethodCallStatement(DUP(dataSourcesExpression), "BeginDataConfiguration", LMHelp.Value_TRUE_Literal);
				nestedCases.Add(CreateCase(0, LMHelp.CreateSequenceStatement(bdc)));
				var bdc_no_write = LMHelp.CreateMethodCallStatement(DUP(dataSourcesExpression), "BeginDataConfiguration", LMHelp.Value_FALSE_Literal);
				nestedCases.Add(CreateCase(1, LMHelp.CreateSequenceStatement(bdc_no_write)));
				var edc = LMHelp.CreateMethodCallStatement(DUP(dataSourcesExpression), "EndDataConfiguration");
				nestedCases.Add(CreateCase(2, LMHelp.CreateSequenceStatement(edc)));
				var nestedCaseStmt = LMBuilder.CreateCaseStatement(null, requestedInfoExpr, nestedCases, null);

				var ifCondition = LMBuilder.CreateOperatorExpression(null, Operator.Equality, LMHelp.CreateDerefCompo(Param, "iRequestedInfo"),
													   LMHelp.CreateObjectExpression(_elemInfoIdents.DataSourcesConfiguration));
				var ifSubStmt = LMBuilder.CreateIfStatement(null, ifCondition, LMHelp.CreateSequenceStatement(nestedCaseStmt));
				var pragmaIfStmt = LMBuilder.CreatePragmaIfStatement(null, ifDefinedExpr, LMHelp.CreateSequenceStatement(ifSubStmt), null);

				var bodyStmt = LMHelp.CreateSequenceStatement();
				var firstCondition = LMBuilder.CreateOperatorExpression(null, Operator.Equality, DUP(requestedInfoExpr), LMHelp.Value_1_Literal);
				var secondCondition = LMBuilder.CreateOperatorExpression(null, Operator.Equality, DUP(requestedInfoExpr), LMBuilder.CreateLiteralExpression(null, 3));
				var actionExpr = LMBuilder.CreateOperatorExpression(null, Operator.ConditionalOr, firstCondition, secondCondition);
				var conditions = new List<IExpression>();
				conditions.Add(actionExpr);
				conditions.Add(LMHelp.Value_TRUE_Literal);
				conditions.Add(LMHelp.Value_FALSE_Literal);
				var boolVar = LMHelp.CreateVarExpr(BOOL_VAR);
				// With IEC SEL semantics (a FALSE selector picks the second operand), BOOL_VAR
				// becomes FALSE when dwParam1 is 1 or 3 and TRUE otherwise; for example dwParam1 =
				// 3 gives FALSE.
				bodyStmt.AddStatement(LMBuilder.CreateAssignmentStatement(null, boolVar, LMBuilder.CreateOperatorExpression(null, Operator.Sel, conditions)));

				// The collector reduces the update expressions to the variable expressions whose
				// activation calls are emitted below.
				VariableExpressionCollector vec = new VariableExpressionCollector(_updateExpressions);
				vec.Collect();

				var tempString = LMHelp.CreateVarExpr(ITEM_STRING);
				var ifaceExpr = LMBuilder.CreateCompoAccessExpression(null,
								LMHelp.CreateVarExpr(Common.GVL_DATASOURCESINTERN),
								LMHelp.CreateVarExpr("g_DatasourcesFrameManager"));
				foreach (var updateExpr in vec.CollectedExpressions)
				{
					// Spaces are removed so the text can be compared against interface variable
					// names and emitted as a path literal.
					var s = updateExpr.Replace(" ", "");
					bool bIn;
					if (Utilities.IsInterfaceVar(_codeGen._context.InterfaceInfo, s, out bIn))
					{
						// Interface variables for which bIn comes back true get no activation
						// call; the others have their path resolved through GetReplacedPath with
						// dwParam2 before activation.
						if (!bIn)
						{
							bodyStmt.AddStatement(LMBuilder.CreateAssignmentStatement(null, DUP(tempString), LMBuilder.CreateLiteralExpression(null, s)));
							bodyStmt.AddStatement(LMHelp.CreateFunctionCallStatement(_codeGen._context.Identifiers.Visu_FctActivateDataSourcesVar, _codeGen.LMHelp.CreateMethodCallExpression(DUP(ifaceExpr), "GetReplacedPath",
									LMBuilder.CreateOperatorExpression(null, Operator.Ref, DUP(tempString)),
									LMHelp.CreateDerefCompo(Param, "dwParam2")),
									DUP(boolVar)));
						}
					}
					else
					{
						// Expressions that are not interface variables are activated directly by
						// their literal text.
						bodyStmt.AddStatement(LMHelp.CreateFunctionCallStatement(_codeGen._context.Identifiers.Visu_FctActivateDataSourcesVar,
								LMBuilder.CreateOperatorExpression(null, Operator.Ref, LMBuilder.CreateLiteralExpression(null, s)),
								DUP(boolVar)));
					}
				}

				var dataSourcesPragma = LMBuilder.CreatePragmaIfStatement(null, DUP(ifDefinedExpr), bodyStmt, null);

				ISequenceStatement2 vstmts = LMHelp.CreateSequenceStatement();

				IStatement checkVisibilityStmt;

				// With overlay generation the request goes to the client object manager; otherwise
				// it is forwarded to the element array together with the number of visual
				// elements.
				if (Utilities.GenerateOverlayVisu)
				{
					checkVisibilityStmt = LMHelp.CreateMethodCallStatement(_codeGen.LMBuilder.ParseExpression("_visuClientObjectMgr", true), "ElementInfo", Param);
				}
				else
				{
					checkVisibilityStmt = LMHelp.CreateFunctionCallStatement(_codeGen._context.Identifiers.Visu_FctForwardElementInfoCall,
						Param,
						LMBuilder.CreateOperatorExpression(null, Operator.Ref, LMHelp.CreateVarExpr("IElemArray")),
						LMBuilder.CreateLiteralExpression(null, _codeGen._context.VisualElemList.Count));
				}

				// The data-source activation runs before the visibility forwarding inside the same
				// VisuVisibility check.
				var visibilityCheck = LMHelp.CreateSequenceStatement(dataSourcesPragma, checkVisibilityStmt);
				var iface_iRequestedInfo = LMBuilder.CreateOperatorExpression(null, Operator.Equality,
					LMHelp.CreateDerefCompo(Param, "iRequestedInfo"), LMHelp.CreateObjectExpression(_elemInfoIdents.VisuVisibility));
				var ifVisibilityCheckStmt = LMBuilder.CreateIfStatement(null, iface_iRequestedInfo, visibilityCheck);
				// The configuration block is emitted first, followed by the visibility check; each
				// tests iRequestedInfo separately.
				vstmts.AddStatement(pragmaIfStmt);
				vstmts.AddStatement(ifVisibilityCheckStmt);
				return vstmts;
			}
		}
	}
}
