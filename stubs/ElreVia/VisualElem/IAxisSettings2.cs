// Stand-in for the host platform: an axis's tick marks.
namespace _3S.ElreVia.VisualElem
{
    public interface IAxisSettings2 : IAxisSettings
    {
        bool TickMarkFixedSpacing { get; set; }

        double TickMarkFixedDistance { get; set; }

        int TickMarkFixedSubdivisions { get; set; }
    }
}
