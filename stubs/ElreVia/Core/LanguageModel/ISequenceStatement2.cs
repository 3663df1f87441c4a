// Stand-in for the host platform: a sequence of statements that grows.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ISequenceStatement2 : ISequenceStatement
    {
        void AddStatement(IStatement statement);
    }
}
