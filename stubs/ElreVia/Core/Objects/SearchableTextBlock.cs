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

        public string Text { get; }

        public long Position { get; }
    }
}
