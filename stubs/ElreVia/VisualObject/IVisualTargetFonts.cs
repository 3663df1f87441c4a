// Stand-in for the host platform: the fonts a visualization's target device offers.
namespace _3S.ElreVia.VisualObject
{
    public interface IVisualTargetFonts
    {
        IVisualTargetFont[] TargetFonts { get; }
    }
}
