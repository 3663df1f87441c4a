// Stand-in for the host platform: a REPEAT loop.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IRepeatStatement : IStatement
    {
        IExpression Condition { get; }

        IStatement Controlled { get; }
    }
}
