// Stand-in for the host platform: a FOR loop.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IForStatement : IStatement
    {
        /// <summary>The counter's first assignment.</summary>
        IStatement CounterStart { get; }

        IExpression UpperBound { get; }

        /// <summary>Null when the FOR has no BY.</summary>
        IExpression By { get; }

        /// <summary>The test of the counter against the upper bound.</summary>
        IExpression Condition { get; }

        /// <summary>The counter's step.</summary>
        IStatement Counter { get; }

        IStatement Controlled { get; }
    }
}
