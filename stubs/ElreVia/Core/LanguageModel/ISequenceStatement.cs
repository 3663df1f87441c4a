// Stand-in for the host platform: a sequence of statements.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ISequenceStatement : IStatement
    {
        IStatement[] Statements { get; }

        void AddStatement(IStatement statement);

        /// <summary>Puts the statement at the index, before the statement that stood there.</summary>
        void InsertStatement(int index, IStatement statement);
    }
}
