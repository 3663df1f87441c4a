// Stand-in for the host platform: the kind of a target constraint.
namespace _3S.ElreVia.VisualElem
{
    public enum VisualElemTargetContraintFlags
    {
        None,
        List,
    }
}
