// Stand-in for the host platform: a font of a visual element (name, style, size, colour: a Color or a named style colour).
using System.Drawing;

namespace _3S.ElreVia.VisualElem
{
    public interface IFontDescription
    {
        string Name { get; }

        FontStyle Style { get; }

        int Size { get; }

        object Color { get; }
    }
}
