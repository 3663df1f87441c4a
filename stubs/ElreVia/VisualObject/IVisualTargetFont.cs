// Stand-in for the host platform: a font of the target device and the Windows font that draws it.
namespace _3S.ElreVia.VisualObject
{
    public interface IVisualTargetFont
    {
        string FontName { get; }
        string WindowsMatchingFontName { get; }
    }
}
