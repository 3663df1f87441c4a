// Stand-in for the host platform: one place in an object where a name is used.
namespace _3S.ElreVia.LanguageModelUtilities
{
    public interface ICrossReferenceNode
    {
        /// <summary>The editor position of the text that holds the name.</summary>
        long Position { get; }

        /// <summary>Where the name starts in that text.</summary>
        short PositionOffset { get; }

        CrossReferenceMatchType MatchType { get; }
    }
}
