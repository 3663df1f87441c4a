// Stand-in for the host platform: the index of an array access.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IIndexInfo
    {
        IExpression IndexExpression { get; }

        /// <summary>The bytes of one element.</summary>
        int BaseSize { get; }
    }
}
