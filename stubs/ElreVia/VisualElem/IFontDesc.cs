// Stand-in for the host platform: the font of a trace axis (name and size).
namespace _3S.ElreVia.VisualElem
{
    public interface IFontDesc
    {
        string Name { get; set; }

        float Size { get; set; }
    }
}
