// Stand-in for the host platform: a sequence of statements.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ISequenceStatement : IStatement
    {
        IStatement[] Statements { get; }
    }
}
