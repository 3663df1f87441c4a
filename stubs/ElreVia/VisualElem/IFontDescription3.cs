// Stand-in for the host platform: a font description with a fractional size.
namespace _3S.ElreVia.VisualElem
{
    public interface IFontDescription3 : IFontDescription2
    {
        double DoubleFontSize { get; set; }
    }
}
