// Stand-in for the host platform: a parsed IEC expression.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IExpression : IExprement
    {
        /// <summary>The type of the expression; null when it is not known.</summary>
        ICompiledType Type { get; }

        /// <summary>Where the expression's data lies; null when it has none.</summary>
        IDataLocation DataLocation(IScope scope);

        bool IsLiteral { get; }

        /// <summary>The value of a literal expression.</summary>
        ILiteralValue Literal(IScope scope);

        /// <summary>The offset of the expression's intermediate result in the frame's scratch area.</summary>
        int ScratchOffset { get; }
    }
}
