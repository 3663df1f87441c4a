// Stand-in for the host platform: a range (1..5) among the values of a case.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ICaseRangeExpression : IExpression
    {
        IExpression Low { get; }

        IExpression High { get; }
    }
}
