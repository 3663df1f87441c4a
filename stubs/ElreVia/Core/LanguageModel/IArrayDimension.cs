// Stand-in for the host platform: one dimension of an array type.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IArrayDimension
    {
        IExpression LowerBorder { get; }
    }
}
