// Stand-in for the host platform: the font of a trace axis (name, size, style flags as the font dialog's FontStyle bits).
using _3S.ElreVia.VisualElem;

namespace _3S.ElreVia.Host
{
    public class FontDesc : IFontDesc2
    {
        public string Name { get; set; } = "Arial";

        public float Size { get; set; } = 9f;

        public uint Flags { get; set; }
    }
}
