// Stand-in for the host platform: the visual manager's settings: whether CURRENTVISU is one variable for all clients.
namespace _3S.ElreVia.VisualObject
{
    public interface IVisualManagerViewSettings3
    {
        bool UseCurrentVisuGlobally { get; }
    }
}
