// Stand-in for the host platform: an assignment of a value to an element's input, as collected from the element's type nodes.
namespace _3S.ElreVia.VisuGenerated
{
    public interface IAssignment
    {
    }
}
