// Stand-in for the host platform: the kind of a target constraint.
namespace _3S.ElreVia.VisualElem
{
    public enum VisualElemTargetContraintFlags
    {
        None,
        List,
        /// <summary>The constraint's value is its text (e.g. the elements whose interior turns).</summary>
        ValueIsString,
    }
}
