// Stand-in for the host platform: an EXIT.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IExitStatement : IStatement
    {
    }
}
