// Stand-in for the host platform: a subrange type ("INT(0..100)"): its borders.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ISubrangeType : IType
    {
        IExpression LowerBorder { get; }

        IExpression UpperBorder { get; }
    }
}
