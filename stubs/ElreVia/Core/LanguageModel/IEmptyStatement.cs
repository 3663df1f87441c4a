// Stand-in for the host platform: an empty statement.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IEmptyStatement : IStatement
    {
    }
}
