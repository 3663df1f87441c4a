// Stand-in for the host platform: creates the style colours and fonts of the visual elements.
using System.Drawing;

namespace _3S.ElreVia.VisualElem
{
    public interface INamedStyleElementFactory
    {
        INamedStyleColor CreateColorInstance(Color c, string stCanonicalName);

        INamedStyleFont CreateFontInstance(string stStyleEntryName, string stFontName, int iFontSize, FontStyle fontStyle, object color);
    }
}
