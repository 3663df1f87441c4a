// Stand-in for the host platform: a CONTINUE.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IContinueStatement : IStatement
    {
    }
}
