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
		/// Builds the case that updates the generated `flags` variable from the selector in
		/// `dwParam1`. A value of 1 sets the ErrorMin bit, 2 sets the ErrorMax bit, and -1 clears
		/// both. Any other value leaves `flags` unchanged. The case exists only for input-generated
		/// usage; otherwise null is returned.
		/// </summary>
		private ICase SetDialogFlags()
		{
			if (_codeGen._usage == VisualUsageType.InputGenerated)
			{
				// Both error bits are read as members of `VisuElems.Visu_InputFlags`, so the set
				// and clear branches use the same bit definitions.
				IExpression expression = LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr("VisuElems"), LMHelp.CreateVarExpr("Visu_InputFlags"));
				IExpression expression2 = LMBuilder.CreateOperatorExpression(null, Operator.BitOr, LMHelp.CreateVarExpr("flags"), LMBuilder.CreateCompoAccessExpression(null, expression, LMHelp.CreateVarExpr("ErrorMin")));
				// The OR result is converted from UDINT to DWORD before it is stored back into
				// `flags`.
				IStatement trueStatement = LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateVarExpr("flags"), LMHelp.Builder.CreateConversionExpression((IExprementPosition)null, TypeClass.UDInt, TypeClass.DWord, expression2));
				ISequenceStatement2 sequenceStatement = LMHelp.CreateSequenceStatement(new IStatement[0]);
				sequenceStatement.AddStatement(trueStatement);
				IExpression expression3 = LMBuilder.CreateOperatorExpression(null, Operator.BitOr, LMHelp.CreateVarExpr("flags"), LMBuilder.CreateCompoAccessExpression(null, expression, LMHelp.CreateVarExpr("ErrorMax")));
				IStatement trueStatement2 = LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateVarExpr("flags"), LMHelp.Builder.CreateConversionExpression((IExprementPosition)null, TypeClass.UDInt, TypeClass.DWord, expression3));
				ISequenceStatement2 sequenceStatement2 = LMHelp.CreateSequenceStatement(new IStatement[0]);
				sequenceStatement2.AddStatement(trueStatement2);
				IStatement trueStatement3;
				IStatement trueStatement4;
				// From profile 35.17 on, clearing is written as AND with the bitwise negation of
				// the flag converted to UDINT. Older profiles use the AND-NOT operator, with the
				// result converted to DWORD.
				if (VisualizationProfileVersions.GE_V35_17)
				{
					IExpression expression4 = LMBuilder.CreateOperatorExpression(null, Operator.BitAnd, LMHelp.CreateVarExpr("flags"), LMBuilder.CreateOperatorExpression(null, Operator.BitNeg, LMHelp.Builder.CreateConversionExpression((IExprementPosition)null, TypeClass.Any, TypeClass.UDInt, LMBuilder.CreateCompoAccessExpression(null, expression, LMHelp.CreateVarExpr("ErrorMax")))));
					trueStatement3 = LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateVarExpr("flags"), expression4);
					IExpression expression5 = LMBuilder.CreateOperatorExpression(null, Operator.BitAnd, LMHelp.CreateVarExpr("flags"), LMBuilder.CreateOperatorExpression(null, Operator.BitNeg, LMHelp.Builder.CreateConversionExpression((IExprementPosition)null, TypeClass.Any, TypeClass.UDInt, LMBuilder.CreateCompoAccessExpression(null, expression, LMHelp.CreateVarExpr("ErrorMin")))));
					trueStatement4 = LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateVarExpr("flags"), expression5);
				}
				else
				{
					IExpression expression6 = LMBuilder.CreateOperatorExpression(null, Operator.BitAndNot, LMHelp.CreateVarExpr("flags"), LMBuilder.CreateCompoAccessExpression(null, expression, LMHelp.CreateVarExpr("ErrorMax")));
					trueStatement3 = LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateVarExpr("flags"), LMHelp.Builder.CreateConversionExpression((IExprementPosition)null, TypeClass.UDInt, TypeClass.DWord, expression6));
					IExpression expression7 = LMBuilder.CreateOperatorExpression(null, Operator.BitAndNot, LMHelp.CreateVarExpr("flags"), LMBuilder.CreateCompoAccessExpression(null, expression, LMHelp.CreateVarExpr("ErrorMin")));
					trueStatement4 = LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateVarExpr("flags"), LMHelp.Builder.CreateConversionExpression((IExprementPosition)null, TypeClass.UDInt, TypeClass.DWord, expression7));
				}
				ISequenceStatement2 sequenceStatement3 = LMHelp.CreateSequenceStatement(new IStatement[0]);
				// ErrorMin is cleared before ErrorMax. Both are independent bit clears, so the
				// resulting `flags` value does not depend on this order.
				sequenceStatement3.AddStatement(trueStatement4);
				sequenceStatement3.AddStatement(trueStatement3);
				IExpression expression8 = LMBuilder.CreateOperatorExpression(null, Operator.Equal, LMHelp.CreateDerefCompo(Param, "dwParam1"), LMHelp.Value_1_Literal);
				IExpression expression9 = LMBuilder.CreateOperatorExpression(null, Operator.Equal, LMHelp.CreateDerefCompo(Param, "dwParam1"), LMHelp.Builder.CreateLiteralExpression((IExprementPosition)null, 2L));
				// The -1 literal is typed as SINT and converted to DWORD so it can be compared
				// against the DWORD `dwParam1`.
				IExpression condition = LMBuilder.CreateOperatorExpression(null, Operator.Equal, LMHelp.CreateDerefCompo(Param, "dwParam1"), LMHelp.Builder.CreateConversionExpression((IExprementPosition)null, TypeClass.SInt, TypeClass.DWord, LMHelp.Builder.CreateLiteralExpression((IExprementPosition)null, -1L)));
				// The comparisons are nested as IF / ELSE IF chains, so at most one of the three
				// branches runs per call.
				IStatement ifStatement = LMBuilder.CreateIfStatement(null, expression8, sequenceStatement, LMHelp.CreateSequenceStatement(LMBuilder.CreateIfStatement(null, expression9, sequenceStatement2, LMHelp.CreateSequenceStatement(LMBuilder.CreateIfStatement(null, condition, sequenceStatement3)))));
				return CreateCase(_elemInfoIdents.SetDialogFlags, LMHelp.CreateSequenceStatement(ifStatement));
			}
			return null;
		}
		private IStatement GetCheckedAssignmentOptionalMember(string stVariable)
		{
			IExpression expression = LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr("pTempStruct"), stVariable);
			IExpression expression2 = LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr("_pInterface"), stVariable);
			IStatement statement = LMBuilder.CreateAssignmentStatement(null, expression2, expression);
			ISequenceStatement2 sequenceStatement = LMHelp.CreateSequenceStatement(new IStatement[0]);
			sequenceStatement.AddStatement(statement);
			IExpression expression3 = LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr("_pInterface"), stVariable);
			IDefinedExpression pragmaExpression = LMBuilder.CreateDefinedExpression(null, LMBuilder.CreateVariableReference(null, expression3));
			return LMBuilder.CreatePragmaIfStatement(null, LMHelp.Duplicate(pragmaExpression), sequenceStatement, null);
		}
		/// <summary>
		/// The string value is always read from the wide-string member of `pTempStruct`. It is
		/// copied unchanged when `_pInterface` defines the wide member; otherwise it is converted
		/// from WSTRING to STRING and stored in the narrow member.
		/// </summary>
		private IStatement GetCheckedAssignment(string stStringVariable, string stWStringVariable)
		{
			IStatement statement = null;
			IExpression sourceExpression = null;
			IExpression expression = null;
			ISequenceStatement2 sequenceStatement = null;
			IExpression expression2 = null;
			if (CompilerVersions.GE_V35_6)
			{
				sourceExpression = LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr("pTempStruct"), stWStringVariable);
				expression = LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr("_pInterface"), stWStringVariable);
				IStatement statement2 = LMBuilder.CreateAssignmentStatement(null, expression, sourceExpression);
				ISequenceStatement2 sequenceStatement2 = LMHelp.CreateSequenceStatement(new IStatement[0]);
				sequenceStatement2.AddStatement(statement2);
				sourceExpression = LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr("pTempStruct"), stWStringVariable);
				sourceExpression = LMBuilder.CreateConversionExpression(null, TypeClass.WString, TypeClass.String, sourceExpression);
				expression = LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr("_pInterface"), stStringVariable);
				statement2 = LMBuilder.CreateAssignmentStatement(null, expression, sourceExpression);
				ISequenceStatement2 sequenceStatement3 = LMHelp.CreateSequenceStatement(new IStatement[0]);
				sequenceStatement3.AddStatement(statement2);
				IExpression expression3 = LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr("_pInterface"), stWStringVariable);
				IDefinedExpression pragmaExpression = LMBuilder.CreateDefinedExpression(null, LMBuilder.CreateVariableReference(null, expression3));
				statement = LMBuilder.CreatePragmaIfStatement(null, LMHelp.Duplicate(pragmaExpression), sequenceStatement2, sequenceStatement3);
			}
			else
			{
				sourceExpression = LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr("pTempStruct"), stStringVariable);
				expression = LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr("_pInterface"), stStringVariable);
				IStatement statement2 = LMBuilder.CreateAssignmentStatement(null, expression, sourceExpression);
				sequenceStatement = LMHelp.CreateSequenceStatement(new IStatement[0]);
				sequenceStatement.AddStatement(statement2);
				expression2 = LMBuilder.CreateOperatorExpression(null, Operator.UnEqual, LMBuilder.CreateOperatorExpression(null, Operator.Contents, expression), LMHelp.Value_0_Literal);
				statement = LMBuilder.CreateIfStatement(null, expression2, sequenceStatement);
			}
			return statement;
		}
		/// <summary>
		/// From compiler 35.6 on the copy is unconditional. Older compilers get it wrapped in an IF
		/// that tests the contents of the destination member against zero.
		/// </summary>
		private IStatement GetCheckedAssignment(string stMember)
		{
			IExpression expression = LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr("pTempStruct"), stMember);
			IExpression expression2 = LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr("_pInterface"), stMember);
			IStatement statement = LMBuilder.CreateAssignmentStatement(null, expression2, expression);
			if (!CompilerVersions.GE_V35_6)
			{
				ISequenceStatement2 sequenceStatement = LMHelp.CreateSequenceStatement(new IStatement[0]);
				sequenceStatement.AddStatement(statement);
				IExpression expression3 = LMBuilder.CreateOperatorExpression(null, Operator.UnEqual, LMBuilder.CreateOperatorExpression(null, Operator.Contents, expression2), LMHelp.Value_0_Literal);
				statement = LMBuilder.CreateIfStatement(null, expression3, sequenceStatement);
			}
			return statement;
		}
		/// <summary>
		/// Copies the dialog data into the dialog interface. The address of the source structure
		/// arrives in `dwParam1` and is stored in `pTempStruct` before any member is read. The case
		/// exists only for input-generated usage; otherwise null is returned.
		/// </summary>
		private ICase SetDialogInterfaceValues()
		{
			if (_codeGen._usage == VisualUsageType.InputGenerated)
			{
				IStatement statement = LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateVarExpr("pTempStruct"), LMHelp.CreateDerefCompo(Param, "dwParam1"));
				IStatement statement2 = GetCheckedAssignment("stVariableValue", "wstVariableValue");
				IStatement statement3 = GetCheckedAssignment("stTitle", "wstTitle");
				IStatement statement4 = GetCheckedAssignment("stOutputValue", "wstOutputValue");
				IStatement statement5 = GetCheckedAssignment("stMin");
				IStatement statement6 = GetCheckedAssignment("stMax");
				IStatement statement7 = GetCheckedAssignment("flags");
				IStatement statement8 = GetCheckedAssignment("bInit");
				IStatement statement9 = null;
				IStatement statement10 = null;
				IStatement statement11 = null;
				if (CompilerVersions.GE_V35_9 && VisualizationProfileVersions.GE_V35_9)
				{
					statement9 = GetCheckedAssignmentOptionalMember("iCaretPosition");
					statement10 = GetCheckedAssignmentOptionalMember("iSelectionStart");
					statement11 = GetCheckedAssignmentOptionalMember("iSelectionEnd");
				}
				ISequenceStatement2 sequenceStatement = LMHelp.CreateSequenceStatement(new IStatement[0]);
				// All copies sit under `_pInterface` <> 0, so nothing is written when no interface
				// is attached.
				IExpression expression = LMBuilder.CreateOperatorExpression(null, Operator.UnEqual, LMHelp.CreateVarExpr("_pInterface"), LMHelp.Value_0_Literal);
				if (CompilerVersions.GE_V35_9)
				{
					sequenceStatement.AddStatement(LMBuilder.CreateIfStatement(null, expression, LMHelp.CreateSequenceStatement(statement2, statement5, statement6, statement3, statement7, statement8, statement4, statement9, statement10, statement11)));
				}
				else
				{
					sequenceStatement.AddStatement(LMBuilder.CreateIfStatement(null, expression, LMHelp.CreateSequenceStatement(statement2, statement5, statement6, statement3, statement7, statement8, statement4)));
				}
				return CreateCase(_elemInfoIdents.SetDialogInterfaceValues, LMHelp.CreateSequenceStatement(statement, sequenceStatement));
			}
			return null;
		}
		/// <summary>
		/// Writes the largest sub-element count into `dwParam1` and reports ResultOk. This case is
		/// generated for every usage, not only for input dialogs.
		/// </summary>
		private ICase GetMaxSubElementCount()
		{
			// The element count is fixed as a literal when code is generated. For example, a list
			// of 12 visual elements emits the literal 12, so the generated code reflects the list
			// as it was at generation time.
			IExpression rightHandSide = LMHelp.CreateFunctionCallExpression(_codeGen._context.Identifiers.Visu_FctGetMaximalElementsInList, new IExpression[2]
			{
				LMBuilder.CreateOperatorExpression(null, Operator.Contents, LMHelp.CreateVarExpr("IElemArray")),
				LMBuilder.CreateLiteralExpression(null, _codeGen._context.VisualElemList.Count)
			});
			IStatement statement = LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateDerefCompo(Param, "dwParam1"), rightHandSide);
			IStatement statement2 = LMBuilder.CreateAssignmentStatement(null, ReturnValue, LMHelp.CreateObjectExpression(_elemInfoIdents.ResultOk));
			return CreateCase(_elemInfoIdents.MaxSubElemCount, LMHelp.CreateSequenceStatement(statement, statement2));
		}
	}
}
