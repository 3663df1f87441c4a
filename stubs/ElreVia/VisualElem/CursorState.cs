// Stand-in for the host platform: the state of the editor's cursor over an element.
namespace _3S.ElreVia.VisualElem
{
    public enum CursorState
    {
        Normal,
        Move,
        Resize,
    }
}
