// Stand-in for the host platform: a declared variable.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IVariable
    {
        bool GetFlag(VarFlag flag);

        string Name { get; }

        /// <summary>Where the variable lies; null before it is allocated.</summary>
        IDataLocation DataLocation { get; }

        IType Type { get; }

        ICompiledType CompiledType { get; }
    }
}
