// Stand-in for the host platform: the visual manager's settings: deactivated elements painted grey.
namespace _3S.ElreVia.VisualObject
{
    public interface IVisualManagerViewSettings13
    {
        bool PaintDeactiveElementsGrayedOut { get; }
    }
}
