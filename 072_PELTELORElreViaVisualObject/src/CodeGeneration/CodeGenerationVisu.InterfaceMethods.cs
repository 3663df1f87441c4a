/*
 * Fills in the bodies of methods on the generated visualization function block `_visuFb` by
 * appending language-model statements built with `LMBuilder` and `LMHelp`. Most `Generate*`
 * methods follow one pattern: look up a method on `_visuFb` by name, assert that it exists, obtain
 * its statement sequence via `AssureImplementation`, and append assignments, calls or conditions.
 * The values come from `_context` (visual object, size, element list, identifiers) and
 * `_variables` (names of generated variables), and they are fixed into literals at generation
 * time. Flags such as `CompilerVersions.GE_V35_x`, `Common.GenerateVisuMeasurementCode` and
 * `Utilities.GenerateOverlayVisu` choose which statement forms get emitted. The target methods
 * must already exist on `_visuFb` before these run, and `RemoveUserMgmtLanguageModel` deletes
 * methods from it.
 */
using _3S.ElreVia.VisualObject;
using _3S.ElreVia.VisualElem;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;
using Math = System.Math;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	#region CodeGenerationVisu (internal)

	internal partial class CodeGenerationVisu
	{
		// ======================================================================================

		#region partial methods

		private void RemoveUserMgmtLanguageModel(IEnumerable<Tuple<string, bool>> toRemove)
		{
			// Pairs whose `Item2` is false are skipped. For the others, both the language model
			// and the method itself are removed.
			foreach (Tuple<string, bool> pair in toRemove)
			{
				// The language model is removed first because its GUID is read from the method via
				// `GetMethod`. Calling `RemoveMethod` before that lookup would leave nothing to
				// read the GUID from.
				if (pair.Item2)
				{
					((ILanguageModelManager21)APEnvironment.LanguageModelMgr).RemoveLanguageModelOfObject(_context.VisualObject.MetaObject.ProjectHandle,
																				_visuFb.GetMethod(pair.Item1).LanguageModelGuid, false);
					_visuFb.RemoveMethod(pair.Item1);
				}
			}
		}

		/// <summary>
		/// Emits a user-group check into `code`. The internal method is first called with the local
		/// user group. Only if that yields FALSE and additional groups exist does a FOR loop call
		/// it again for each additional group id, returning at the first TRUE. The result is kept
		/// in the variable named `stMethod`.
		/// </summary>
		private void GenerateMoreThanOneGroupPerUserCode(ISequenceStatement code, string stMethod, string stMethodIntern)
		{
			// Generated-code counter of additional user groups. It is read by both the loop bound
			// and the outer condition.
			IExpression iCurrentAdditionalGroupCount = this.LMHelp.CreateVarExpr("_iCurrentAdditionalUserGroupCount");

			IExpression eMethodResult = this.LMHelp.CreateVarExpr(stMethod);

			#region nMethodResult := *M*(diParentElemID, diElemNr, _dwLocalUserGroup);

			// The DWORD `_dwLocalUserGroup` is narrowed to BYTE with an explicit conversion
			// expression so that it matches the group argument of the internal method.
			IExpression expr1 = LMHelp.CreateFunctionCallExpression(stMethodIntern
				, this.LMHelp.CreateVarExpr("diParentElemID")
				, this.LMHelp.CreateVarExpr("diElemNr")
				, LMHelp.Builder.CreateConversionExpression(null, TypeClass.T_DWORD, TypeClass.T_BYTE, this.LMHelp.CreateVarExpr("_dwLocalUserGroup")));
			// `stMethod` is used as the assignment target, i.e. the result variable of the method
			// being generated.
			code.AddStatement(this.LMBuilder.CreateAssignmentStatement(position: null, left: eMethodResult, right: expr1));

			#endregion

			#region if nMethodResult then return;

			// `ifFirst` is not added to `code` at this point. It becomes the second statement of
			// the loop body, while the result of the first call is tested by the `NOT` in the
			// outer condition.
			List<IStatement> thenStatementsFirst = new List<IStatement>();

			thenStatementsFirst.Add(this.LMBuilder.CreateReturnStatement(position: null, expression: null));
			IStatement ifFirst = this.LMBuilder.CreateIfStatement(
			position: null,
			expression: DUP(eMethodResult),
			thenBlock: this.LMBuilder.CreateSequenceStatement(position: null, statements: thenStatementsFirst));

			#endregion

			#region then begin

			List<IStatement> thenStatements = new List<IStatement>();

			#region for i := 0 to *iCurrentAdditionalGroupCount* - 1 do

			/* nMethodResult := *M*(diParentElemID, diElemNr, _arrCurrentAdditionalLocalUserGroupIds[_visu_localloop_element_index]);
			if nMethodResult then
				return;
			end_if
			end*/

			List<IStatement> forStatements = new List<IStatement>();

			// Indexes the additional group id array with the loop variable, so each iteration
			// passes a different group id.
			IExpression eAdditionalGroupId = this.LMHelp.CreateVariableArrayAccess(
				"_arrCurrentAdditionalLocalUserGroupIds",
				LOOP_VAR);

			IExpression expr2 = this.LMHelp.CreateFunctionCallExpression(
				stMethodIntern
				, this.LMHelp.CreateVarExpr("diParentElemID")
				, this.LMHelp.CreateVarExpr("diElemNr")
				, eAdditionalGroupId);

			// Each iteration overwrites the same result variable before `ifFirst` tests it. A TRUE
			// from any group therefore returns immediately and skips the remaining groups.
			forStatements.Add(this.LMBuilder.CreateAssignmentStatement(position: null, left: DUP(eMethodResult), right: expr2));
			forStatements.Add(ifFirst);

			// The loop variable starts at 0, as the additional group ids are indexed from zero.
			IAssignmentExpression initExpr = this.LMBuilder.CreateAssignmentExpression(null, this.LMHelp.CreateVarExpr(LOOP_VAR), this.LMBuilder.CreateLiteralExpression(position: null, 0L));

			// The upper bound is count − 1. With a count of 3 the loop visits indices 0, 1 and 2.
			IExpression toExpr = this.LMBuilder.CreateOperatorExpression(
				position: null,
				left: DUP(iCurrentAdditionalGroupCount),
				op: Operator.OP_Minus,
				right: this.LMBuilder.CreateLiteralExpression(position: null, value: 1L));

			IForStatement forStmt = this.LMBuilder.CreateForStatement(
				position: null,
				expression: initExpr,
				toExpression: toExpr,
				byExpression: this.LMBuilder.CreateLiteralExpression(position: null, value: 1L),
				bodyStatements: this.LMBuilder.CreateSequenceStatement(position: null, statements: forStatements));

			thenStatements.Add(forStmt);

			#endregion

			#region if NOT nMethodResult AND *iCurrentAdditionalGroupCount* > 0 then

			// The count > 0 test keeps the loop from being entered when there are no additional
			// groups. `NOT nMethodResult` skips the loop when the local group already matched.
			IExpression cond = this.LMBuilder.CreateOperatorExpression(
				position: null,
				left: this.LMBuilder.CreateOperatorExpression(
					null,
					Operator.OP_Not,
					DUP(eMethodResult)),
				op: Operator.OP_And,
				right: this.LMBuilder.CreateOperatorExpression(
					position: null,
					left: DUP(iCurrentAdditionalGroupCount),
					op: Operator.OP_GreaterThan,
					right: this.LMBuilder.CreateLiteralExpression(position: null, value: 0L)));

			#endregion
			// Only this outer IF is appended to `code`; the loop and the inner IF are reachable
			// only through it.
			code.AddStatement(this.LMBuilder.CreateIfStatement(position: null, expression: cond, thenBlock: this.LMBuilder.CreateSequenceStatement(position: null, statements: thenStatements)));

			#endregion
		}

		#endregion

		#region private methods

		#region GenerateGetInitializeVersion

		/// <summary>
		/// `GetInitializeVersion` returns the visual object version, emitted as an unsigned
		/// literal. The value is set by assigning to the method-name variable.
		/// </summary>
		private void GenerateGetInitializeVersion()
		{
			Method initializeVersionMethod = this._visuFb.GetMethod("GetInitializeVersion");
			Debug.Assert(initializeVersionMethod != null, "initializeVersionMethod != null");
			ISequenceStatement2 initializeVersionCode = initializeVersionMethod.AssureImplementation(this.LMBuilder);

			// The version is taken once at generation time, so the generated method always returns
			// this constant.
			uint initializeVersion = (uint) this._context.VisualObjectVersion;

			IExpression lhsInitialieVersion = this.LMHelp.CreateVarExpr("GetInitializeVersion");
			IExpression rhsInitializeVersion = this.LMBuilder.CreateLiteralExpression(position: null, value: initializeVersion);
			initializeVersionCode.AddStatement(this.LMBuilder.CreateAssignmentStatement(position: null, left: lhsInitialieVersion, right: rhsInitializeVersion));
		}

		#endregion

		#region GenerateReinit

		/// <summary>
		/// `FB_Reinit` calls `Initialize(0)`. From compiler V35_7 on, the call is wrapped in `IF
		/// NOT` on the visu program's first-call flag, so it runs only once that flag is FALSE.
		/// Older compilers get the unconditional call.
		/// </summary>
		private void GenerateReinit()
		{
			Method reinitMethod = this._visuFb.GetMethod("FB_Reinit");
			Debug.Assert(reinitMethod != null, "reinit != null");
			ISequenceStatement reinitCode = reinitMethod.AssureImplementation(this.LMBuilder);

			IStatement initializeCall = LMHelp.CreateFunctionCallStatement("Initialize", LMHelp.Value_0_Literal);

			if (CompilerVersions.GE_V35_7)
			{
				IExpression condFirstCall = this.LMBuilder.CreateOperatorExpression(
					null,
					Operator.OP_Not,
					this.LMHelp.CreateObjectExpression(this._context.Identifiers.Visu_PRG_bFirstCall));


				IStatement ifFirstCall = this.LMBuilder.CreateIfStatement(position: null, expression: condFirstCall, thenBlock: LMHelp.CreateSequenceStatement(new[] { initializeCall }));
				reinitCode.AddStatement(ifFirstCall);
			}
			else
			{
				reinitCode.AddStatement(initializeCall);
			}
		}

		#endregion

		#region GenerateGetNamespace

		/// <summary>
		/// `GetNamespace` returns the address of the namespace variable through an address
		/// assignment to the method result.
		/// </summary>
		private void GenerateGetNamespace()
		{
			Method getNamespaceMethod = this._visuFb.GetMethod("GetNamespace");
			Debug.Assert(getNamespaceMethod != null, "getNamespaceMethod != null");
			ISequenceStatement getNamespaceCode = getNamespaceMethod.AssureImplementation(this.LMBuilder);

			getNamespaceCode.AddStatement(LMHelp.CreateAddressAssignStatment(LMHelp.CreateVarExpr("GetNamespace"), LMHelp.CreateVarExpr(this._variables.NamespaceVar), false));
		}

		#endregion

		#region GenerateGetName

		/// <summary>
		/// `GetName` builds the following: if the first input is TRUE and the namespace is
		/// non-empty, it returns namespace + '.' + full name. If the first input is TRUE and the
		/// namespace is empty, it returns the full name. Otherwise it returns the plain visu name.
		/// </summary>
		private void GenerateGetName()
		{
			Method getNameMethod = this._visuFb.GetMethod("GetName");
			Debug.Assert(getNameMethod != null, "getNameMethod != null");
			ISequenceStatement getNameCode = getNameMethod.AssureImplementation(this.LMBuilder);

			// The first input argument chooses between the path-qualified name and the bare visu
			// name.
			IExpression includeVisuPathInput = GetNthInputArgument(getNameMethod, 0);

			string visuName = this._context.VisualObject.MetaObject.Name;

			IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(this._context.VisualObject.MetaObject.ProjectHandle);

			string fullVisuName;
			// For library projects the full name is simply the plain name; otherwise it is built
			// by `VisuNameUtils`.
			if (project.Library)
			{
				fullVisuName = visuName;
			}
			else
			{
					fullVisuName = VisuNameUtils.GetFullVisuname(this._context.VisualObject, Guid.Empty, false);
			}

			// A name of 81 characters triggers the warning and one of exactly 80 does not. The
			// warning is a message statement added to the generated code with source info, ahead
			// of the name logic.
			if (fullVisuName.Length > 80 || visuName.Length > 80)
			{
				getNameCode.AddStatement(LMHelp.CreateMessageStatement(Strings.TooLongVisuPath_Warning, Severity.Warning, addSourceInfo: true));
			}

			IExpression getNameExpr = this.LMHelp.CreateVarExpr("GetName");
			IExpression nameSpaceExpr = this.LMHelp.CreateVarExpr(this._variables.NamespaceVar);
			// The '.' separator is joined to the full name at generation time. For example,
			// namespace 'Lib' and full name 'Main' give `CONCAT(namespace, '.Main')`, which
			// evaluates to 'Lib.Main'.
			IExpression namespaceConcat = this.LMHelp.CreateFunctionCallExpression(
				this._context.Identifiers.StandardConcat,
				nameSpaceExpr,
				this.LMBuilder.CreateLiteralExpression(position: null, value: "." + fullVisuName));

			IStatement concatName = this.LMBuilder.CreateAssignmentStatement(position: null, left: getNameExpr, right: namespaceConcat);
			IStatement statement1st = this.LMBuilder.CreateAssignmentStatement(position: null, left: DUP(getNameExpr), right: this.LMBuilder.CreateLiteralExpression(position: null, value: fullVisuName));
			IStatement statement2nd = this.LMBuilder.CreateAssignmentStatement(position: null, left: DUP(getNameExpr), right: this.LMBuilder.CreateLiteralExpression(position: null, value: visuName));
			// The namespace length is checked at run time, because the namespace variable's value
			// is only known in the generated code.
			IExpression len = this.LMHelp.CreateFunctionCallExpression(this._context.Identifiers.StandardLen, DUP(nameSpaceExpr));
			IExpression lenGreaterZero = this.LMBuilder.CreateOperatorExpression(position: null, left: len, op: Operator.OP_GreaterThan, right: this.LMHelp.Value_0_Literal);
			IStatement ifIncludePath = this.LMBuilder.CreateIfStatement(position: null, expression: lenGreaterZero, thenBlock: LMHelp.CreateSequenceStatement(new[] { concatName }), elseBlock: LMHelp.CreateSequenceStatement(new[] { statement1st }));

			// wenn visu nicht implizit includiert wird auch vom plagein aus nur der Name der Visu ohne implizite Pfadzeschreibung zurückliefern
			getNameCode.AddStatement(this.LMBuilder.CreateIfStatement(
				position: null,
				expression: includeVisuPathInput,
				thenBlock: LMHelp.CreateSequenceStatement(new[] { ifIncludePath }),
				elseBlock: LMHelp.CreateSequenceStatement(new[] { statement2nd })));
		}

		#endregion

		#region GenerateSetVisuFlagsInternal

		/// <summary>
		/// The body of `SetVisuFlagsInternal` is the single statement returned by
		/// `SetVisuFlagsInternalHelper`. `PreventRecursionWarning` is called on the method before
		/// its implementation is ensured.
		/// </summary>
		private void GenerateSetVisuFlagsInternal()
		{
			Method setVisuFlagsInternalMethod = this._visuFb.GetMethod("SetVisuFlagsInternal");
			Debug.Assert(setVisuFlagsInternalMethod != null, "setVisuFlagsInternalMethod != null");
			setVisuFlagsInternalMethod.PreventRecursionWarning();
			ISequenceStatement2 setVisuFlagsInternalCode = setVisuFlagsInternalMethod.AssureImplementation(this.LMBuilder);

			SetVisuFlagsInternalHelper helper = new SetVisuFlagsInternalHelper(this, setVisuFlagsInternalMethod);
			setVisuFlagsInternalCode.AddStatement(helper.GetResult());
		}

		#endregion

		#region GenerateGetArbitraryArrayHelp

		/// <summary>
		/// Shared generator for methods that return the address of an array variable. It also sets
		/// the output `nElementCount` to the number of visual elements known at generation time;
		/// for example, 12 elements produce the literal 12.
		/// </summary>
		private void GenerateGetArbitraryArrayHelp(string methodName, string arrayVar)
		{
			Debug.Assert(methodName != null, "methodName != null");
			Debug.Assert(arrayVar != null, "arrayVar != null");

			Method getElementArrayMethod = this._visuFb.GetMethod(methodName);
			Debug.Assert(getElementArrayMethod != null, "getElementArray != null");
			ISequenceStatement2 getElementArrayCode = getElementArrayMethod.AssureImplementation(this.LMBuilder);

			// `methodName` serves both as the method to look up and as its result variable, which
			// receives the address of `arrayVar`.
			getElementArrayCode.AddStatement(LMHelp.CreateAddressAssignStatment(LMHelp.CreateVarExpr(methodName), LMHelp.CreateVarExpr(arrayVar), false));
			getElementArrayCode.AddStatement(this.LMBuilder.CreateAssignmentStatement(position: null, left: this.LMHelp.CreateVarExpr("nElementCount"), right: this.LMBuilder.CreateLiteralExpression(position: null, value: this._context.VisualElemList.Count)));
		}

		#endregion

		#region GenerateGetTranslator

		/// <summary>
		/// `GetTranslator` returns the dynamic text translator instance referenced by the context
		/// identifiers.
		/// </summary>
		private void GenerateGetTranslator()
		{
			Method getTranslatorMethod = this._visuFb.GetMethod("GetTranslator");
			Debug.Assert(getTranslatorMethod != null, "getTranslatorMethod != null");
			ISequenceStatement getTranslatorCode = getTranslatorMethod.AssureImplementation(this.LMBuilder);

			getTranslatorCode.AddStatement(this.LMBuilder.CreateAssignmentStatement(position: null, left: LMHelp.CreateVarExpr("GetTranslator"), right: LMHelp.CreateObjectExpression(this._context.Identifiers.DynamicTextTranslatorInstRef)));
		}

		#endregion

		#region GenerateElementInfo

		/// <summary>
		/// The `ElementInfo` body comes from `ElementInfoHelper`, which receives the used variable
		/// names passed in by the caller.
		/// </summary>
		private void GenerateElementInfo(IEnumerable<string> usedVariables)
		{
			Method elementInfoMethod = this._visuFb.GetMethod("ElementInfo");
			Debug.Assert(elementInfoMethod != null, "elementInfoMethod != null");
			elementInfoMethod.PreventRecursionWarning();
			ISequenceStatement2 elementInfoCode = elementInfoMethod.AssureImplementation(this.LMBuilder);

			ElementInfoHelper helper = new ElementInfoHelper(this, elementInfoMethod, usedVariables);
			elementInfoCode.AddStatement(helper.GetResult());
		}

		#endregion

		#region GenerateGetSize

		/// <summary>
		/// `GetSize` returns the visu size as two literal components, `iX` and `iY`, fixed at
		/// generation time.
		/// </summary>
		private void GenerateGetSize()
		{
			Method getSizeMethod = this._visuFb.GetMethod("GetSize");
			Debug.Assert(getSizeMethod != null, "getSizeMethod != null");
			ISequenceStatement2 getSizeCode = getSizeMethod.AssureImplementation(this.LMBuilder);

			Size visuSize = this._context.VisuSize;

			// An empty context size (0×0) falls back to the visual object's own size. With a
			// context size of 0×0 and an object size of 800×600, the method emits iX := 800 and iY
			// := 600.
			if (Size.Empty == visuSize)
			{
				visuSize = this._context.VisualObject.Size;
			}

			getSizeCode.AddStatement(LMHelp.CreateAssignStatementLiteral2Compo("GetSize", "iX",
					this.LMBuilder.CreateLiteralExpression(position: null, value: visuSize.Width), Operator.OP_Assignment));
			getSizeCode.AddStatement(LMHelp.CreateAssignStatementLiteral2Compo("GetSize", "iY",
					this.LMBuilder.CreateLiteralExpression(position: null, value: visuSize.Height), Operator.OP_Assignment));
		}

		#endregion

		#region GenerateHandleInput

		/// <summary>
		/// The `HandleInput` statements are appended in this order: an optional early return when
		/// the update has not been called, an optional measurement start, optional hotkey handling,
		/// the element event handling, optional static shape handling, and an optional measurement
		/// end.
		/// </summary>
		private void GenerateHandleInput(bool bGenerateCodeForUserManagementAccess)
		{
			Method handleInputMethod = this._visuFb.GetMethod("HandleInput");
			Debug.Assert(handleInputMethod != null, "handleInputMethod != null");
			handleInputMethod.PreventRecursionWarning();
			ISequenceStatement2 handleInputCode = handleInputMethod.AssureImplementation(this.LMBuilder);

			// The early return comes before the measurement start call, so this path never leaves
			// a start without its matching end.
			if (CompilerVersions.GE_V35_15)
			{
				// if not updated then return with false
				{
					IExpression exprHandleInputResultLeft = this.LMHelp.CreateVarExpr("HandleInput");
					IStatement stmtHandleInputResultSet = this.LMBuilder.CreateAssignmentStatement(
						position: null,
						left: exprHandleInputResultLeft,
						right: LMHelp.Value_FALSE_Literal);

					ISequenceStatement2 updateIfThenBlock = this.LMHelp.CreateSequenceStatement(); // - then block
					updateIfThenBlock.AddStatement(stmtHandleInputResultSet);
					updateIfThenBlock.AddStatement(this.LMBuilder.CreateReturnStatement(position: null, expression: null));

					IExpression exprUpdateCalled = this.LMBuilder.CreateOperatorExpression(
						null,
						Operator.OP_Not,
						this.LMHelp.CreateVarExpr(this._variables.UpdateCalledVar));

					IIfStatement updateIfStmt = this.LMBuilder.CreateIfStatement(position: null, expression: exprUpdateCalled, thenBlock: updateIfThenBlock);
					handleInputCode.AddStatement(updateIfStmt);
				}
			}

			#region VisuPerformanceMeasurementStart
			// VisuPerformanceMeasurementStart;
			if (Common.GenerateVisuMeasurementCode)
			{
				AddMethodMeasurementCall(handleInputCode, "VisuPerformanceMeasurementStart", (int)VisuMethods.VisuFrameHandleInput);
			}

			#endregion

			// The first input argument is the event pointer. It is reused for the hotkey call and
			// for the static shape call.
			IExpression exprParamPEvent = GetNthInputArgument(handleInputMethod, 0);
			Debug.Assert(exprParamPEvent != null, "argument != null");

			#region EvHotkeys if configured

			// `GenInp.HandleKeyEventIf` is emitted only when at least one hotkey is configured on
			// the visual object.
			if (this._context.VisualObject.Hotkeys.ConfiguredHotkeys.Count > 0)
			{
				handleInputCode.AddStatement(
					this.LMHelp.CreateMethodCallStatement(this.LMHelp.CreateVarExpr("GenInp"), "HandleKeyEventIf", new[] { exprParamPEvent, this.LMHelp.CreateVarExpr(this._variables.ClientDataVar) }));
			}

			#endregion

			IStatement stmtEventHandling;
			// The overlay variant ignores `bGenerateCodeForUserManagementAccess`, the method and
			// the event argument. It builds its own call that refers to `pEvent` by name.
			if (Utilities.GenerateOverlayVisu)
			{
				stmtEventHandling = GenerateElemHandleInputStatement_VisuClientObjectMgr();
			}
			else
			{
				stmtEventHandling = this.GenerateElemHandleInputStatement_BeforeVisuClientObjectMgr(bGenerateCodeForUserManagementAccess, handleInputMethod, exprParamPEvent);
			}

			handleInputCode.AddStatement(stmtEventHandling);

			// Shape handling
			// if there is an array of static shapes and the input has not been handled yet,
			// the result of VisuElems.VisuFctHandleInputStaticShapes gets assigned to HandleInput

			// IF NOT HandleInput THEN HandleInput := VisuElems.VisuFctHandleInputStaticShapes(pEvent, pClientData, pShapeList^, nShapeListSize);
			if (CompilerVersions.GE_V35_8 && !String.IsNullOrEmpty(this._variables.ShapeArrayVar))
			{

				// `ShapeArrayVarSize` is a string parsed at generation time as an `Int16`; for
				// example, "25" becomes the INT literal 25. Text that is not a valid `Int16` makes
				// `Parse` throw. The shape array variable is dereferenced with the pointer
				// operator.
				IExpression handleInputStaticShapesCall = this.LMHelp.CreateFunctionCallExpression("VisuElems.VisuFctHandleInputStaticShapes"
						, DUP(exprParamPEvent)
						, this.LMHelp.CreateVarExpr(this._variables.ClientDataVar)
						, this.LMBuilder.CreateOperatorExpression(position: null, left: this.LMHelp.CreateVarExpr(this._variables.ShapeArrayVar), op: Operator.OP_Pointer)
						, this.LMBuilder.CreateLiteralExpression(position: null, value: Int16.Parse(this._variables.ShapeArrayVarSize), type: TypeClass.T_INT));

				IExpression handleInputResultLeft = this.LMHelp.CreateVarExpr("HandleInput");

				IStatement stmtHandleInputResultSet = this.LMBuilder.CreateAssignmentStatement(
					position: null,
					left: handleInputResultLeft,
					right: handleInputStaticShapesCall);

				// This block is built only when the compiler is at least V35_8 and a shape array
				// variable name is present.
				ISequenceStatement2 shapeHandlingThenBlock = this.LMHelp.CreateSequenceStatement(); // - then block
				shapeHandlingThenBlock.AddStatement(stmtHandleInputResultSet);

				IExpression condStaticShapes = this.LMBuilder.CreateOperatorExpression(
					null,
					Operator.OP_Not,
					this.LMHelp.CreateVarExpr("HandleInput"));

				IIfStatement shapeHandlingIfStmt = this.LMBuilder.CreateIfStatement(position: null, expression: condStaticShapes, thenBlock: shapeHandlingThenBlock);
				handleInputCode.AddStatement(shapeHandlingIfStmt);
			}

			#region VisuPerformanceMeasurementEnd

			// The end call uses the same method id as the start call, so the two are paired for
			// the measurement.
			if (Common.GenerateVisuMeasurementCode)
			{
				AddMethodMeasurementCall(handleInputCode, "VisuPerformanceMeasurementEnd", (int)VisuMethods.VisuFrameHandleInput);
			}

			#endregion

		}

		/// <summary>
		/// Emits `HandleInput := _visuClientObjectMgr.HandleInput(pEvent)`. The object manager is
		/// parsed from its name, and `pEvent` is referenced by name rather than through the
		/// method's argument list.
		/// </summary>
		private IStatement GenerateElemHandleInputStatement_VisuClientObjectMgr()
		{
			return this.LMBuilder.CreateAssignmentStatement(
				position: null,
				left: this.LMHelp.CreateVarExpr("HandleInput"),
				right: LMHelp.CreateMethodCallExpression(this.LMBuilder.ParseExpression("_visuClientObjectMgr", true), "HandleInput", this.LMHelp.CreateVarExpr("pEvent")));
		}

		#endregion

		#endregion private methods
	}

	#endregion CodeGenerationVisu (internal)
}
