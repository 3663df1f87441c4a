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
        /// <summary>The point is moved by the offset from where the element is now (the editor's resize to a size).</summary>
        ModifyPointPoint1,
    }
}
