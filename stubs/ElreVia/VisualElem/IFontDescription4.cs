// Stand-in for the host platform: a font description with a name for the user interface.
namespace _3S.ElreVia.VisualElem
{
    public interface IFontDescription4 : IFontDescription3
    {
        string DisplayName { get; set; }
    }
}
