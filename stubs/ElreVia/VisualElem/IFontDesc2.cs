// Stand-in for the host platform: the font of a trace axis with its style flags.
namespace _3S.ElreVia.VisualElem
{
    public interface IFontDesc2 : IFontDesc
    {
        uint Flags { get; set; }
    }
}
