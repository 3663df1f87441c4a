// Stand-in for the AvalonEdit text editor library: a run of a line's text (document offsets) that is
// drawn with one set of properties.
namespace ICSharpCode.AvalonEdit.Rendering
{
    public sealed class VisualLineElement
    {
        internal VisualLineElement(int offset, int length, VisualLineElementTextRunProperties properties)
        {
            Offset = offset;
            Length = length;
            TextRunProperties = properties;
        }

        public int Offset { get; }

        public int Length { get; }

        public VisualLineElementTextRunProperties TextRunProperties { get; }
    }
}
