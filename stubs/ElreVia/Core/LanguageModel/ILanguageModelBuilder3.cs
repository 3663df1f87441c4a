// Stand-in for the host platform: one version of the language-model builder.
using System.Collections.Generic;

namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelBuilder3 : ILanguageModelBuilder
    {
        /// <summary>The variable as a pragma condition names it ("variable: x").</summary>
        IExpression CreateVariableReference(IExprementPosition statementPosition, IExpression variableExpr);

        ISequenceStatement2 CreateSequenceStatement(IExprementPosition position, List<IStatement> statements);

        ILiteralExpression CreateLiteralExpression(IExprementPosition position, bool value);

        IOperatorExpression CreateOperatorExpression(IExprementPosition position, Operator op, List<IExpression> operands);

        /// <summary>The unary (right null) or binary operator on the operands.</summary>
        IOperatorExpression CreateOperatorExpression(IExprementPosition position, IExpression left, Operator op, IExpression right = null);

        /// <summary>The number as a literal of the type class.</summary>
        ILiteralExpression CreateLiteralExpression(IExprementPosition position, long value, TypeClass type);

        /// <summary>"IF expression THEN thenBlock ELSE elseBlock END_IF" (elseBlock may be null).</summary>
        IIfStatement CreateIfStatement(IExprementPosition position, IExpression expression, IStatement thenBlock, IStatement elseBlock = null);

        ICaseLabelStatement CreateCaseLabelStatement(IExprementPosition position, List<IExpression> labels);

        ICase CreateCase(ICaseLabelStatement label, IStatement statements);

        /// <summary>"CASE expr OF items ELSE elseSeq END_CASE" (elseSeq may be null).</summary>
        ICaseStatement CreateCaseStatement(IExprementPosition statementPosition, IExpression expr, List<ICase> items, IStatement elseSeq);

        /// <summary>"left := right"; with Operator.AssignAddr (refAssign) "left REF= right".</summary>
        IAssignmentExpression CreateAssignmentExpression(IExprementPosition position, IExpression left, IExpression right, Operator op = Operator.Assignment);

        IExpressionStatement CreateExpressionStatement(IExpression expression);

        /// <summary>"FOR expression TO toExpression BY byExpression DO bodyStatements END_FOR".</summary>
        IForStatement CreateForStatement(IExprementPosition position, IAssignmentExpression expression, IExpression toExpression, IExpression byExpression, IStatement bodyStatements);

        IExitStatement CreateExitStatement(IExprementPosition position);

        /// <summary>RETURN (the expression, where given, is assigned to the POU's result first).</summary>
        IStatement CreateReturnStatement(IExprementPosition position, IExpression expression);

        /// <summary>The value converted from one type class to another ("UDINT_TO_DWORD(x)"; from Any: "TO_UDINT(x)").</summary>
        IConversionExpression CreateConversionExpression(IExprementPosition position, TypeClass from, TypeClass to, IExpression expression);

        IDeRefAccessExpression CreateDeRefAccessExpression(IExprementPosition statementPosition, IExpression pointerExpression);

        IIndexAccessExpression CreateIndexAccessExpression(IExprementPosition position, IExpression array, IExpression index);

        IThisExpression CreateThisExpression(IExprementPosition position);

        /// <summary>The initial value of an array ("[1, 2, 3]").</summary>
        IArrayInitialization CreateArrayInitialisation(IExprementPosition position, IList<IExpression> values);

        /// <summary>The pragma condition "hasattribute(accessExpr, 'attributeName')".</summary>
        IExpression CreateHasAttributeExpression(IExprementPosition statementPosition, IExpression accessExpr, string attributeName);

        /// <summary>A pragma among the statements ("{implicit on}").</summary>
        IPragmaStatement CreatePragmaStatement2(IExprementPosition position, string pragma);

        /// <summary>The expression of the structured text.</summary>
        IExpression ParseExpression(string expression, bool compilerGenerated);
    }
}
