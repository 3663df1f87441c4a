using System;
using System.Diagnostics;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    /// <summary>
    /// Builds the statements and expressions of the generated code through the host's language-model builder and
    /// holds the language model of the object (the visualization) that the generated POUs go into.
    /// </summary>
    internal partial class LanguageModelHelper
    {
        private readonly ILanguageModelBuilder3 _builder;
        private readonly ILanguageModel _languageModel;

        internal LanguageModelHelper(ILanguageModelBuilder builder, Guid applicationGuid, Guid objectGuid, int projectHandle)
        {
            Debug.Assert(builder != null, "builder != null");
            _builder = (ILanguageModelBuilder3)builder;
            _languageModel = builder.CreateLanguageModel(objectGuid);
        }

        internal ILanguageModelBuilder3 Builder => _builder;

        /// <summary>The language model the generated POUs are added to.</summary>
        internal ILanguageModel LanguageModel => _languageModel;

        internal IVariableExpression2 CreateVarExpr(string stName)
        {
            return _builder.CreateVariableExpression(null, stName);
        }

        /// <summary>The variable at the position (the node of a visualization's element it is generated for).</summary>
        internal IVariableExpression2 CreateVarExpr(IExprementPosition position, string stName)
        {
            return _builder.CreateVariableExpression(position, stName);
        }

        /// <summary>A copy of the expression, as one expression may stand at one place of the tree only.</summary>
        internal IExpression Duplicate(IExpression expr)
        {
            return (IExpression)((ICloneable)expr).Clone();
        }

        /// <summary>A copy of the expression or statement, of its own type.</summary>
        internal T Duplicate<T>(T expr) where T : IExprement
        {
            return (T)((ICloneable)expr).Clone();
        }

        internal ISequenceStatement2 CreateSequenceStatement(params IStatement[] statements)
        {
            ISequenceStatement2 seq = _builder.CreateSequenceStatement(null);
            foreach (IStatement statement in statements)
            {
                seq.AddStatement(statement);
            }
            return seq;
        }

        /// <summary>
        /// A statement that makes the build report the message; with addSourceInfo it is reported at the position
        /// (in the visualization), else without one.
        /// </summary>
        internal IStatement CreateMessageStatement(string stMessage, Severity severity, IExprementPosition position, bool addSourceInfo)
        {
            IStatement statement = _builder.CreateEmptyStatement(null);
            _builder.CreateCompilerMessage(addSourceInfo ? position : null, statement, stMessage, severity, ShowAttribute.ShowAuto);
            return statement;
        }

        /// <summary>The message statement without a position of its own (addSourceInfo: the build reports it at the object).</summary>
        internal IStatement CreateMessageStatement(string stMessage, Severity severity, bool addSourceInfo)
        {
            return CreateMessageStatement(stMessage, severity, null, addSourceInfo);
        }

        /// <summary>The builder as the POU builders take it.</summary>
        internal ILanguageModelBuilder6 Builder6 => (ILanguageModelBuilder6)_builder;
    }
}
