// Stand-in for the host platform: the interface service of a visualization (second form).
namespace _3S.ElreVia.VisualObject
{
    public interface IVisualInterfaceService2 : IVisualInterfaceService
    {
    }
}
