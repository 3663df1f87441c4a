// Stand-in for the host platform: a pragma in a statement list.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IPragmaStatement : IStatement
    {
    }
}
