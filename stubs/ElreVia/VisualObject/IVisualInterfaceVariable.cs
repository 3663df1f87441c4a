// Stand-in for the host platform: a variable of a visualization's interface.
namespace _3S.ElreVia.VisualObject
{
    public interface IVisualInterfaceVariable
    {
        string Name { get; }
    }
}
