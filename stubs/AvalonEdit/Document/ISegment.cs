// Stand-in for the AvalonEdit text editor library: a run of text in a document, by its offsets.
namespace ICSharpCode.AvalonEdit.Document
{
    public interface ISegment
    {
        int Offset { get; }

        int Length { get; }

        int EndOffset { get; }
    }
}
