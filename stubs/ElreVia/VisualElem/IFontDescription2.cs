// Stand-in for the host platform: a font description that can be changed.
using System.Drawing;

namespace _3S.ElreVia.VisualElem
{
    public interface IFontDescription2 : IFontDescription
    {
        void SetColor(object objColor);

        void SetFontProperties(string stFontName, FontStyle fontstyle, int iFontSize);
    }
}
