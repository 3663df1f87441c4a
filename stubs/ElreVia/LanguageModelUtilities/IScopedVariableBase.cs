// Stand-in for the host platform: a scoped variable of an enumeration or alias: the type it is based on.
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.LanguageModelUtilities
{
    public interface IScopedVariableBase : IScopedVariable
    {
        /// <summary>The base type (its text is the type's name, e.g. "INT").</summary>
        ICompiledType BaseType { get; }
    }
}
