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
    }
}
