// Stand-in for the host platform: the visualisation manager of an application, which holds the visualization's user
// management settings.
namespace _3S.ElreVia.VisualObject
{
    public interface IVisualManagerObject6 : IVisualManagerObject4
    {
    }
}
