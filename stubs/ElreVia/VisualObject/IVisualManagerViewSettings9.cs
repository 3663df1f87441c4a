// Stand-in for the host platform: the visual manager's settings: touch handling.
namespace _3S.ElreVia.VisualObject
{
    public interface IVisualManagerViewSettings9
    {
        bool TouchHandlingActive { get; }
    }
}
