// Stand-in for the host platform: a target font with the Windows fonts of its light, medium and black weights.
namespace _3S.ElreVia.VisualObject
{
    public interface IVisualTargetFont2 : IVisualTargetFont
    {
        string WindowsMatchingFontNameLight { get; }
        string WindowsMatchingFontNameMedium { get; }
        string WindowsMatchingFontNameBlack { get; }
    }
}
