// Stand-in for the host platform: builds the statements and expressions of a language model and the model itself.
using System;
using _3S.ElreVia.Core.Messages;

namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelBuilder
    {
        /// <summary>An empty language model of the object (its POUs are added to it).</summary>
        ILanguageModel CreateLanguageModel(Guid objectGuid);

        ISequenceStatement2 CreateSequenceStatement(IExprementPosition position);

        IExprementPosition CreateExprementPosition(long lPosition);

        /// <summary>The statements of the structured-text snippet.</summary>
        IStatement ParseSTSnippet(string stSnippet, bool bCompilerGenerated);

        IVariableExpression2 CreateVariableExpression(IExprementPosition position, string stName);

        IStatement CreateEmptyStatement(IExprementPosition position);

        /// <summary>Attaches a compiler message to the statement: the build reports it at the position.</summary>
        void CreateCompilerMessage(IExprementPosition position, IStatement statement, string stMessage, Severity severity, ShowAttribute show);

        /// <summary>The type of the declaration text (e.g. "STRING(20)").</summary>
        ICompiledType ParseType(string stType);

        ICompoAccessExpression CreateCompoAccessExpression(IExprementPosition position, IExpression left, IExpression right);

        /// <summary>The expression in the system's scope ("__SYSTEM.x").</summary>
        IExpression CreateSystemScopeExpression(IExprementPosition position, IExpression expression);

        ILiteralExpression CreateLiteralExpression(IExprementPosition position, long value);

        ILiteralExpression CreateLiteralExpression(IExprementPosition position, ulong value);

        ILiteralExpression CreateLiteralExpression(IExprementPosition position, string value);

        IOperatorExpression CreateOperatorExpression(IExprementPosition position, Operator op, params IExpression[] operands);

        /// <summary>The type as an operand (of SIZEOF).</summary>
        IExpression CreateTypeExpression(IExprementPosition position, ICompiledType type);

        /// <summary>The call of the POU or instance with its inputs (and outputs read back).</summary>
        IStatement CreateCallStatement(IExprementPosition position, IExpression callee, IExpression result, IExpression instance,
            System.Collections.Generic.List<IAssignmentExpression> inputs, System.Collections.Generic.List<IAssignmentExpression> outputs);

        IExpressionStatement CreateAssignmentStatement(IExprementPosition position, IExpression left, IExpression right);

        IDefinedExpression CreateDefinedExpression(IExprementPosition position, IExpression expression);

        /// <summary>"{IF condition} then {ELSE} else {END_IF}" (else may be null).</summary>
        IStatement CreatePragmaIfStatement(IExprementPosition position, IExpression condition, IStatement thenStatement, IStatement elseStatement = null);

        /// <summary>The POU named by the expression, as a pragma condition names it ("pou: X").</summary>
        IExpression CreatePouReference(IExprementPosition position, IExpression pou);

        /// <summary>An operator of a pragma condition ("NOT defined(x)", "a AND b"); the second operand may be null.</summary>
        IExpression CreatePragmaOperatorExpression(IExprementPosition statementPosition, Operator oper, IExpression operand1, IExpression operand2 = null);
    }
}
