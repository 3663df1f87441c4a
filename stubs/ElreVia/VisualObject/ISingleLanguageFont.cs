// Stand-in for the host platform: the font the visualization uses for one language.
namespace _3S.ElreVia.VisualObject
{
    public interface ISingleLanguageFont
    {
        string Language { get; }

        string Fontname { get; }

        float SizeFactor { get; }
    }
}
