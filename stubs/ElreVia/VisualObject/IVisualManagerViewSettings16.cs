// Stand-in for the host platform: the visual manager's settings: scroll bars with multi-touch.
namespace _3S.ElreVia.VisualObject
{
    public interface IVisualManagerViewSettings16
    {
        bool TouchScrollbarsActive { get; }
    }
}
