// Stand-in for the host platform: a creator of the font files a visualization's download sends to the target (a
// plug-in, chosen by the target's settings).
using System.IO;

namespace _3S.ElreVia.VisualObject
{
    public interface IFontDownloadCreator
    {
        /// <summary>The font file holding the characters of the range of the font; null where the font is not installed.</summary>
        Stream CreateFontFile(string stFontName, int nRangeMinimum, int nRangeMaximum, out string stFileName);
    }
}
