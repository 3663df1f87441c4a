// Stand-in for the host platform: a type node of a pointer or reference.
namespace _3S.ElreVia.VisualElem
{
    public interface IPointerTypeNode : ITypeNode
    {
        /// <summary>The pointer points to an animation (a structure whose type names one).</summary>
        bool IsPointerToAnimation { get; }
    }
}
