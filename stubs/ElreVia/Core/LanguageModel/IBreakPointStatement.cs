// Stand-in for the host platform: a place where a breakpoint can stand.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IBreakPointStatement : IStatement
    {
    }
}
