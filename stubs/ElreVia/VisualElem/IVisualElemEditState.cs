// Stand-in for the host platform: a type of the visual element model (no member of it is called here).
namespace _3S.ElreVia.VisualElem
{
    public interface IVisualElemEditState
    {
    }
}
