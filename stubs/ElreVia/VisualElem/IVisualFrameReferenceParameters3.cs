// Stand-in for the host platform: the newest form of the frame reference parameters (no members of its own are called).
namespace _3S.ElreVia.VisualElem
{
    public interface IVisualFrameReferenceParameters3 : IVisualFrameReferenceParameters2
    {
    }
}
