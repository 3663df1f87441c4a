// Stand-in for the host platform: the settings of a visual manager.
namespace _3S.ElreVia.VisualObject
{
    public interface IVisualManagerViewSettings
    {
    }
}
