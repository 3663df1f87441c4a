// Stand-in for the host platform: a font of the visualization style.
namespace _3S.ElreVia.VisualElem
{
    public interface INamedStyleFont : INamedStyleObject
    {
    }
}
