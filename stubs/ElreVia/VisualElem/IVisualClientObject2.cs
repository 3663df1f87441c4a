// Stand-in for the host platform: a visualization's client object (no member of it is called here).
namespace _3S.ElreVia.VisualElem
{
    public interface IVisualClientObject2 : IVisualClientObject
    {
    }
}
