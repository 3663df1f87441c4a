// Stand-in for the host platform: a declared variable.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IVariable
    {
        bool GetFlag(VarFlag flag);

        ICompiledType CompiledType { get; }
    }
}
