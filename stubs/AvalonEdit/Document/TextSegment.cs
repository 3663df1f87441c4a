// Stand-in for the AvalonEdit text editor library: a segment given by its start and length.
namespace ICSharpCode.AvalonEdit.Document
{
    public class TextSegment : ISegment
    {
        public TextSegment(int offset, int length)
        {
            Offset = offset;
            Length = length;
        }

        public int Offset { get; }

        public int Length { get; }

        public int EndOffset => Offset + Length;
    }
}
