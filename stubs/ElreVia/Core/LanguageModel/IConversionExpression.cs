// Stand-in for the host platform: a type conversion in a compiled expression.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IConversionExpression : IExpression
    {
        TypeClass From { get; }

        TypeClass To { get; }

        /// <summary>The expression converted.</summary>
        IExpression Exp { get; }

        /// <summary>Inserted by the compiler, not written in the source.</summary>
        bool Implicit { get; }
    }
}
