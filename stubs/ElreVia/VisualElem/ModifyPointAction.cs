// Stand-in for the host platform: what moving one of an element's modify points does.
namespace _3S.ElreVia.VisualElem
{
    public enum ModifyPointAction
    {
        ModifyPointPoint,
        PointAsOffset,
        Size,
        Rotate,
        RotateAbsolute,
        UpdateEnd,
        EndAndIgnoreKeys,
    }
}
