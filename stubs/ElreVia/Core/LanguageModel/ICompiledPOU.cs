// Stand-in for the host platform: a compiled POU.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ICompiledPOU
    {
        IStatement ParseTree { get; }
    }
}
