// Stand-in for the host platform: a position in a visualization that can point at one type node of an element.
namespace _3S.ElreVia.VisualObject
{
    public interface IVisualSourcePosition6 : IVisualSourcePosition2
    {
        void SetTypeNodeId(long lTypeNodeId);
        bool IsSubValueConversion { get; set; }
    }
}
