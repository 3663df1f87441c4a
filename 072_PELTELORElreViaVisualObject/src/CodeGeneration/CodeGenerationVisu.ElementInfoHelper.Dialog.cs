/*
 * Builds language-model statement trees for three cases of a generated element-info dispatch. The
 * first sets or clears error bits in a dialog flags variable. The second copies dialog fields from
 * a temporary struct into an interface pointer. The third reports the maximum sub-element count.
 * Each case method wraps a statement sequence in an ICase keyed by an identifier from
 * _elemInfoIdents; the two dialog cases return null unless the usage is InputGenerated. The
 * GetCheckedAssignment helpers produce guarded copy statements whose shape follows the compiler
 * and visualization profile version flags. The generated code refers by name to flags,
 * pTempStruct, _pInterface, VisuElems and IElemArray, so these must resolve where it is emitted.
 */
using _3S.ElreVia.VisualObject;
using _3S.ElreVia.VisualElem;
using System;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Core.Application;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Logging;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.LanguageModelUtilities;
using _3S.ElreVia.MessageService;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration;
internal partial class CodeGenerationVisu
{
	private partial class ElementInfoHelper
	{
		/// <summary>
		/// The generated code tests dwParam1 of Param: 1 ORs ErrorMin into flags, 2 ORs ErrorMax
		/// into flags, and -1 clears both bits; any other value leaves flags untouched. For any
		/// usage other than InputGenerated no case is built and null is returned, so the caller has
		/// to skip a null case.
		/// </summary>
		private ICase SetDialogFlags()
		{
			if (_codeGen._usage == VisualUsageType.InputGenerated)
			{
				// The prefix VisuElems.Visu_InputFlags is built once here, and the ErrorMin and
				// ErrorMax member accesses below are all formed from it.
				IExpression inputFlagsExpression = LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr("VisuElems"), LMHelp.CreateVarExpr("Visu_InputFlags"));
				IExpression setErrorMinExpression = LMBuilder.CreateOperatorExpression(null, Operator.BitOr, LMHelp.CreateVarExpr("flags"), LMBuilder.CreateCompoAccessExpression(null, inputFlagsExpression, LMHelp.CreateVarExpr("ErrorMin")));
				// The OR result is wrapped in a UDInt-to-DWord conversion before being assigned
				// back to flags. For example, flags 2#0000 with ErrorMin 2#0001 becomes 2#0001.
				IStatement setErrorMinStatement = LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateVarExpr("flags"), LMHelp.Builder.CreateConversionExpression((IExprementPosition)null, TypeClass.UDInt, TypeClass.DWord, setErrorMinExpression));
				// Each set statement goes into its own sequence because CreateIfStatement takes
				// sequences as branch bodies.
				ISequenceStatement2 setErrorMinSequence = LMHelp.CreateSequenceStatement(new IStatement[0]);
				setErrorMinSequence.AddStatement(setErrorMinStatement);
				IExpression setErrorMaxExpression = LMBuilder.CreateOperatorExpression(null, Operator.BitOr, LMHelp.CreateVarExpr("flags"), LMBuilder.CreateCompoAccessExpression(null, inputFlagsExpression, LMHelp.CreateVarExpr("ErrorMax")));
				IStatement setErrorMaxStatement = LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateVarExpr("flags"), LMHelp.Builder.CreateConversionExpression((IExprementPosition)null, TypeClass.UDInt, TypeClass.DWord, setErrorMaxExpression));
				ISequenceStatement2 setErrorMaxSequence = LMHelp.CreateSequenceStatement(new IStatement[0]);
				setErrorMaxSequence.AddStatement(setErrorMaxStatement);
				IStatement clearErrorMaxStatement;
				IStatement clearErrorMinStatement;
				// From visualization profile V35_17 on, a bit is cleared as flags AND NOT(UDInt of
				// member). Older profiles use the single BitAndNot operator and convert its result
				// from UDInt to DWord. Both give the same bits: flags 2#0110 with ErrorMax 2#0100
				// yields 2#0010.
				if (VisualizationProfileVersions.GE_V35_17)
				{
					IExpression clearErrorMaxExpression = LMBuilder.CreateOperatorExpression(null, Operator.BitAnd, LMHelp.CreateVarExpr("flags"), LMBuilder.CreateOperatorExpression(null, Operator.BitNeg, LMHelp.Builder.CreateConversionExpression((IExprementPosition)null, TypeClass.Any, TypeClass.UDInt, LMBuilder.CreateCompoAccessExpression(null, inputFlagsExpression, LMHelp.CreateVarExpr("ErrorMax")))));
					clearErrorMaxStatement = LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateVarExpr("flags"), clearErrorMaxExpression);
					IExpression clearErrorMinExpression = LMBuilder.CreateOperatorExpression(null, Operator.BitAnd, LMHelp.CreateVarExpr("flags"), LMBuilder.CreateOperatorExpression(null, Operator.BitNeg, LMHelp.Builder.CreateConversionExpression((IExprementPosition)null, TypeClass.Any, TypeClass.UDInt, LMBuilder.CreateCompoAccessExpression(null, inputFlagsExpression, LMHelp.CreateVarExpr("ErrorMin")))));
					clearErrorMinStatement = LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateVarExpr("flags"), clearErrorMinExpression);
				}
				else
				{
					IExpression clearErrorMaxExpression = LMBuilder.CreateOperatorExpression(null, Operator.BitAndNot, LMHelp.CreateVarExpr("flags"), LMBuilder.CreateCompoAccessExpression(null, inputFlagsExpression, LMHelp.CreateVarExpr("ErrorMax")));
					clearErrorMaxStatement = LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateVarExpr("flags"), LMHelp.Builder.CreateConversionExpression((IExprementPosition)null, TypeClass.UDInt, TypeClass.DWord, clearErrorMaxExpression));
					IExpression clearErrorMinExpression = LMBuilder.CreateOperatorExpression(null, Operator.BitAndNot, LMHelp.CreateVarExpr("flags"), LMBuilder.CreateCompoAccessExpression(null, inputFlagsExpression, LMHelp.CreateVarExpr("ErrorMin")));
					clearErrorMinStatement = LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateVarExpr("flags"), LMHelp.Builder.CreateConversionExpression((IExprementPosition)null, TypeClass.UDInt, TypeClass.DWord, clearErrorMinExpression));
				}
				// Both clear statements share one sequence, ErrorMin first, so dwParam1 = -1
				// resets the two bits in a single branch.
				ISequenceStatement2 clearErrorsSequence = LMHelp.CreateSequenceStatement(new IStatement[0]);
				clearErrorsSequence.AddStatement(clearErrorMinStatement);
				clearErrorsSequence.AddStatement(clearErrorMaxStatement);
				// All three tests read the same dwParam1 member through Param. This value selects
				// the branch and is not itself stored.
				IExpression isParamOneExpression = LMBuilder.CreateOperatorExpression(null, Operator.Equal, LMHelp.CreateDerefCompo(Param, "dwParam1"), LMHelp.Value_1_Literal);
				IExpression isParamTwoExpression = LMBuilder.CreateOperatorExpression(null, Operator.Equal, LMHelp.CreateDerefCompo(Param, "dwParam1"), LMHelp.Builder.CreateLiteralExpression((IExprementPosition)null, 2L));
				// The -1 literal is converted from SInt to DWord so the equality compares two
				// DWord-typed operands.
				IExpression isParamMinusOneExpression = LMBuilder.CreateOperatorExpression(null, Operator.Equal, LMHelp.CreateDerefCompo(Param, "dwParam1"), LMHelp.Builder.CreateConversionExpression((IExprementPosition)null, TypeClass.SInt, TypeClass.DWord, LMHelp.Builder.CreateLiteralExpression((IExprementPosition)null, -1L)));
				// This forms an if / else-if chain. Each else branch is a sequence holding the
				// next if, and the innermost if for -1 has no else.
				IStatement ifStatement = LMBuilder.CreateIfStatement(null, isParamOneExpression, setErrorMinSequence, LMHelp.CreateSequenceStatement(LMBuilder.CreateIfStatement(null, isParamTwoExpression, setErrorMaxSequence, LMHelp.CreateSequenceStatement(LMBuilder.CreateIfStatement(null, isParamMinusOneExpression, clearErrorsSequence)))));
				return CreateCase(_elemInfoIdents.SetDialogFlags, LMHelp.CreateSequenceStatement(ifStatement));
			}
			return null;
		}
		private IStatement GetCheckedAssignmentOptionalMember(string stVariable)
		{
			IExpression sourceExpression = LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr("pTempStruct"), stVariable);
			IExpression targetExpression = LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr("_pInterface"), stVariable);
			IStatement assignment = LMBuilder.CreateAssignmentStatement(null, targetExpression, sourceExpression);
			ISequenceStatement2 assignmentSequence = LMHelp.CreateSequenceStatement(new IStatement[0]);
			assignmentSequence.AddStatement(assignment);
			IExpression definedMemberExpression = LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr("_pInterface"), stVariable);
			IDefinedExpression pragmaExpression = LMBuilder.CreateDefinedExpression(null, LMBuilder.CreateVariableReference(null, definedMemberExpression));
			// The defined expression is passed through LMHelp.Duplicate rather than handed over
			// directly.
			return LMBuilder.CreatePragmaIfStatement(null, LMHelp.Duplicate(pragmaExpression), assignmentSequence, null);
		}
		private IStatement GetCheckedAssignment(string stStringVariable, string stWStringVariable)
		{
			IStatement statement = null;
			IExpression sourceExpression = null;
			IExpression targetExpression = null;
			ISequenceStatement2 assignmentSequence = null;
			IExpression isTargetSetExpression = null;
			if (CompilerVersions.GE_V35_6)
			{
				sourceExpression = LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr("pTempStruct"), stWStringVariable);
				targetExpression = LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr("_pInterface"), stWStringVariable);
				IStatement assignment = LMBuilder.CreateAssignmentStatement(null, targetExpression, sourceExpression);
				ISequenceStatement2 wideAssignmentSequence = LMHelp.CreateSequenceStatement(new IStatement[0]);
				wideAssignmentSequence.AddStatement(assignment);
				// The source access is rebuilt here instead of reusing the one in the wide
				// assignment, and is then wrapped in the WString-to-String conversion.
				sourceExpression = LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr("pTempStruct"), stWStringVariable);
				sourceExpression = LMBuilder.CreateConversionExpression(null, TypeClass.WString, TypeClass.String, sourceExpression);
				targetExpression = LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr("_pInterface"), stStringVariable);
				assignment = LMBuilder.CreateAssignmentStatement(null, targetExpression, sourceExpression);
				ISequenceStatement2 narrowAssignmentSequence = LMHelp.CreateSequenceStatement(new IStatement[0]);
				narrowAssignmentSequence.AddStatement(assignment);
				IExpression definedWideMemberExpression = LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr("_pInterface"), stWStringVariable);
				IDefinedExpression pragmaExpression = LMBuilder.CreateDefinedExpression(null, LMBuilder.CreateVariableReference(null, definedWideMemberExpression));
				statement = LMBuilder.CreatePragmaIfStatement(null, LMHelp.Duplicate(pragmaExpression), wideAssignmentSequence, narrowAssignmentSequence);
			}
			else
			{
				sourceExpression = LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr("pTempStruct"), stStringVariable);
				targetExpression = LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr("_pInterface"), stStringVariable);
				IStatement assignment = LMBuilder.CreateAssignmentStatement(null, targetExpression, sourceExpression);
				assignmentSequence = LMHelp.CreateSequenceStatement(new IStatement[0]);
				assignmentSequence.AddStatement(assignment);
				// This guard exists only in the pre-V35_6 path. When the target's Contents equal
				// 0, the generated copy is skipped.
				isTargetSetExpression = LMBuilder.CreateOperatorExpression(null, Operator.UnEqual, LMBuilder.CreateOperatorExpression(null, Operator.Contents, targetExpression), LMHelp.Value_0_Literal);
				statement = LMBuilder.CreateIfStatement(null, isTargetSetExpression, assignmentSequence);
			}
			return statement;
		}
		/// <summary>
		/// The single-member overload emits a plain copy from compiler V35_6 on. Older compilers
		/// get the same Contents-not-0 guard used in the String/WString overload.
		/// </summary>
		private IStatement GetCheckedAssignment(string stMember)
		{
			IExpression sourceExpression = LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr("pTempStruct"), stMember);
			IExpression targetExpression = LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr("_pInterface"), stMember);
			IStatement statement = LMBuilder.CreateAssignmentStatement(null, targetExpression, sourceExpression);
			if (!CompilerVersions.GE_V35_6)
			{
				ISequenceStatement2 assignmentSequence = LMHelp.CreateSequenceStatement(new IStatement[0]);
				assignmentSequence.AddStatement(statement);
				IExpression isTargetSetExpression = LMBuilder.CreateOperatorExpression(null, Operator.UnEqual, LMBuilder.CreateOperatorExpression(null, Operator.Contents, targetExpression), LMHelp.Value_0_Literal);
				statement = LMBuilder.CreateIfStatement(null, isTargetSetExpression, assignmentSequence);
			}
			return statement;
		}
		/// <summary>
		/// The generated code first points pTempStruct at the address carried in dwParam1. It then
		/// copies every dialog field into _pInterface, but only when _pInterface is not 0. Like
		/// SetDialogFlags, this returns null outside InputGenerated usage.
		/// </summary>
		private ICase SetDialogInterfaceValues()
		{
			if (_codeGen._usage == VisualUsageType.InputGenerated)
			{
				// Every later source read goes through pTempStruct, so this assignment has to come
				// first in the returned sequence.
				IStatement storeStructPointerStatement = LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateVarExpr("pTempStruct"), LMHelp.CreateDerefCompo(Param, "dwParam1"));
				IStatement variableValueAssignment = GetCheckedAssignment("stVariableValue", "wstVariableValue");
				IStatement titleAssignment = GetCheckedAssignment("stTitle", "wstTitle");
				IStatement outputValueAssignment = GetCheckedAssignment("stOutputValue", "wstOutputValue");
				IStatement minAssignment = GetCheckedAssignment("stMin");
				IStatement maxAssignment = GetCheckedAssignment("stMax");
				IStatement flagsAssignment = GetCheckedAssignment("flags");
				IStatement initAssignment = GetCheckedAssignment("bInit");
				IStatement caretPositionAssignment = null;
				IStatement selectionStartAssignment = null;
				IStatement selectionEndAssignment = null;
				if (CompilerVersions.GE_V35_9 && VisualizationProfileVersions.GE_V35_9)
				{
					caretPositionAssignment = GetCheckedAssignmentOptionalMember("iCaretPosition");
					selectionStartAssignment = GetCheckedAssignmentOptionalMember("iSelectionStart");
					selectionEndAssignment = GetCheckedAssignmentOptionalMember("iSelectionEnd");
				}
				ISequenceStatement2 assignmentsSequence = LMHelp.CreateSequenceStatement(new IStatement[0]);
				IExpression hasInterfaceExpression = LMBuilder.CreateOperatorExpression(null, Operator.UnEqual, LMHelp.CreateVarExpr("_pInterface"), LMHelp.Value_0_Literal);
				if (CompilerVersions.GE_V35_9)
				{
					// Copy order is variable value, min, max, title, flags, init, output value,
					// then caret position and the two selection bounds.
					assignmentsSequence.AddStatement(LMBuilder.CreateIfStatement(null, hasInterfaceExpression, LMHelp.CreateSequenceStatement(variableValueAssignment, minAssignment, maxAssignment, titleAssignment, flagsAssignment, initAssignment, outputValueAssignment, caretPositionAssignment, selectionStartAssignment, selectionEndAssignment)));
				}
				else
				{
					// Compilers older than V35_9 copy only the seven base fields.
					assignmentsSequence.AddStatement(LMBuilder.CreateIfStatement(null, hasInterfaceExpression, LMHelp.CreateSequenceStatement(variableValueAssignment, minAssignment, maxAssignment, titleAssignment, flagsAssignment, initAssignment, outputValueAssignment)));
				}
				return CreateCase(_elemInfoIdents.SetDialogInterfaceValues, LMHelp.CreateSequenceStatement(storeStructPointerStatement, assignmentsSequence));
			}
			return null;
		}
		/// <summary>
		/// The generated code stores in dwParam1 the result of Visu_FctGetMaximalElementsInList,
		/// called with the Contents of IElemArray and the element count. It then sets the return
		/// value to ResultOk. Unlike the dialog cases, this case is built for every usage.
		/// </summary>
		private ICase GetMaxSubElementCount()
		{
			IExpression rightHandSide = LMHelp.CreateFunctionCallExpression(_codeGen._context.Identifiers.Visu_FctGetMaximalElementsInList, new IExpression[2]
			{
				LMBuilder.CreateOperatorExpression(null, Operator.Contents, LMHelp.CreateVarExpr("IElemArray")),
				LMBuilder.CreateLiteralExpression(null, _codeGen._context.VisualElemList.Count)
			});
			IStatement setParamStatement = LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateDerefCompo(Param, "dwParam1"), rightHandSide);
			IStatement setResultStatement = LMBuilder.CreateAssignmentStatement(null, ReturnValue, LMHelp.CreateObjectExpression(_elemInfoIdents.ResultOk));
			return CreateCase(_elemInfoIdents.MaxSubElemCount, LMHelp.CreateSequenceStatement(setParamStatement, setResultStatement));
		}
	}
}
