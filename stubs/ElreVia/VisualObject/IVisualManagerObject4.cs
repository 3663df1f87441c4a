// Stand-in for the host platform: the visualisation manager of an application.

namespace _3S.ElreVia.VisualObject
{
    public interface IVisualManagerObject4 : IVisualManagerObject
    {
    }
}
