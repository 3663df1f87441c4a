// Stand-in for the host platform: packs an editor position and an index into one position number
// of the compiler's cross references, and unpacks it.
namespace _3S.ElreVia.VisualElem
{
    public interface ITraceEditorPositionCalculator
    {
        long CalculateEditorPosition(EEditorPosition editorPosition, int offsetInEditorPosition);

        EEditorPosition DetermineEditorPosition(long position, out int offsetInEditorPosition);
    }
}
