// Stand-in for the host platform: a colour of the visualization style.
using System.Drawing;

namespace _3S.ElreVia.VisualElem
{
    public interface INamedStyleColor : INamedStyleObject
    {
        Color OriginalColor { get; }
    }
}
