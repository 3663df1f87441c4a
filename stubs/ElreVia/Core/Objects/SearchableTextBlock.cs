// Stand-in for the host platform: a text of an object that find and replace searches, at its position.
namespace _3S.ElreVia.Core.Objects
{
    public class SearchableTextBlock
    {
        public SearchableTextBlock(string stText, long nPosition)
        {
            Text = stText;
            Position = nPosition;
        }

        /// <summary>A block filled by its properties: the text, and the positions of its parts (ids and offsets).</summary>
        public SearchableTextBlock()
        {
        }

        public string Text { get; set; }

        public long[] PositionIds { get; set; }

        public int[] PositionOffsets { get; set; }

        public long Position { get; }
    }
}
