// Stand-in for the host platform: builds one POU of a language model: its name, its variables and statements.
using System;
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.LanguageModelUtilities
{
    public interface IPouBuilder
    {
        string Name { get; set; }

        /// <summary>The builder the POU goes into, its id, and the object that generates it.</summary>
        void Initialize(ILanguageModelBuilder builder, Guid pouGuid, Guid objectGuid);

        void AddVariableDeclaration(IExprementPosition position, VarFlag flags, string stName, string stType);

        void AddStatement(IExprementPosition position, IStatement statement);
    }
}
