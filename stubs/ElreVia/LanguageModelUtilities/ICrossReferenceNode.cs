// Stand-in for the host platform: one place where an identifier is used.
namespace _3S.ElreVia.LanguageModelUtilities
{
    public interface ICrossReferenceNode
    {
        /// <summary>The editor position (which part of the object's editor).</summary>
        long Position { get; }

        /// <summary>The character offset of the identifier in the text at that position.</summary>
        int PositionOffset { get; }

        CrossReferenceMatchType MatchType { get; }
    }
}
