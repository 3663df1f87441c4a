// Stand-in for the host platform: builds a global variable list of a language model.
using System;
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.LanguageModelUtilities
{
    public interface IGVLBuilder
    {
        string Name { get; set; }

        void Initialize(ILanguageModelBuilder builder, Guid gvlGuid, Guid objectGuid);

        void AddVariableDeclaration(IExprementPosition position, VarFlag flags, string stName, string stType);
    }
}
