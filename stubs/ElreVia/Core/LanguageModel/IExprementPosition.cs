// Stand-in for the host platform: where a statement or expression stands in its source.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IExprementPosition
    {
        long Position { get; set; }

        /// <summary>The offset of the node in the text it was parsed from.</summary>
        short PositionOffset { get; }
    }
}
