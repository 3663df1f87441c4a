// Stand-in for the AvalonEdit text editor library: one line of a document as it stood when it was asked for.
namespace ICSharpCode.AvalonEdit.Document
{
    public sealed class DocumentLine : ISegment
    {
        internal DocumentLine(int lineNumber, int offset, int length, int delimiterLength)
        {
            LineNumber = lineNumber;
            Offset = offset;
            Length = length;
            DelimiterLength = delimiterLength;
        }

        public int LineNumber { get; }

        public int Offset { get; }

        /// <summary>The length without the line break.</summary>
        public int Length { get; }

        public int DelimiterLength { get; }

        /// <summary>The length with the line break.</summary>
        public int TotalLength => Length + DelimiterLength;

        /// <summary>The offset of the line's end, before the line break.</summary>
        public int EndOffset => Offset + Length;
    }
}
