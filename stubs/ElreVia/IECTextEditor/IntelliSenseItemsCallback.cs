// Stand-in for the host platform: gives the completion items of an access path (icons, texts and descriptions).
using System.Drawing;

namespace _3S.ElreVia.IECTextEditor
{
    public delegate void IntelliSenseItemsCallback(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate);
}
