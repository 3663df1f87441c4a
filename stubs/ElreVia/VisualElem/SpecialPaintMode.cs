// Stand-in for the host platform: when an element paints besides its paint commands.
namespace _3S.ElreVia.VisualElem
{
    public enum SpecialPaintMode
    {
        None,
        PreDraw,
        PostDraw,
        ReplaceDraw,
        IsEditMode,
    }
}
