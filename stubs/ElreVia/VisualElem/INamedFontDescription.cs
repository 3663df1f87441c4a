// Stand-in for the host platform: a font description named after its style entry.
namespace _3S.ElreVia.VisualElem
{
    public interface INamedFontDescription : IFontDescription
    {
        string Identifier { get; }

        string LocalizedName { get; }

        object FontColor { get; }
    }
}
