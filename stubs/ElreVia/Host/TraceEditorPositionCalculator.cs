// Stand-in for the host platform: editor positions of trace/trend configurations: the part of the
// editor in the upper 32 bits, the index within it in the lower 32.
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.VisualElem;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{ACA8EFD2-5FA6-4FCD-99B6-C54D09ED6ABC}")]
    public class TraceEditorPositionCalculator : ITraceEditorPositionCalculator
    {
        public long CalculateEditorPosition(EEditorPosition editorPosition, int offsetInEditorPosition)
        {
            return ((long)editorPosition << 32) | (uint)offsetInEditorPosition;
        }

        public EEditorPosition DetermineEditorPosition(long position, out int offsetInEditorPosition)
        {
            offsetInEditorPosition = unchecked((int)(position & 0xFFFFFFFF));
            return (EEditorPosition)(position >> 32);
        }
    }
}
