// Stand-in for the host platform: one place where an identifier is used.
using _3S.ElreVia.LanguageModelUtilities;

namespace _3S.ElreVia.Host
{
    public class CrossReferenceNode : ICrossReferenceNode
    {
        public CrossReferenceNode(long position, short nPositionOffset, CrossReferenceMatchType matchType)
        {
            Position = position;
            PositionOffset = nPositionOffset;
            MatchType = matchType;
        }

        public long Position { get; }

        public short PositionOffset { get; }

        public CrossReferenceMatchType MatchType { get; }
    }
}
