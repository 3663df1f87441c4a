// Stand-in for the host platform: a cross reference that also carries the text it shadows.
using _3S.ElreVia.LanguageModelUtilities;

namespace _3S.ElreVia.Host
{
    public class CrossReference : ICrossReferenceNode2
    {
        public CrossReference(long nPosition, short nOffset, string stOldText, string stNewText)
        {
            Position = nPosition;
            PositionOffset = nOffset;
            ShadowedOldText = stOldText;
            ShadowedNewText = stNewText;
        }

        public long Position { get; }

        public short PositionOffset { get; }

        public CrossReferenceMatchType MatchType => CrossReferenceMatchType.Full;

        public string ShadowedOldText { get; }

        public string ShadowedNewText { get; }
    }
}
