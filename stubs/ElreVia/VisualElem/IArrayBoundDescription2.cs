// Stand-in for the host platform: an array bound that may be given by a variable.
namespace _3S.ElreVia.VisualElem
{
    public interface IArrayBoundDescription2 : IArrayBoundDescription
    {
        /// <summary>Whether the bound is a variable, property or global variable rather than a constant.</summary>
        bool IsVariableBound { get; }
    }
}
