// Stand-in for the host platform: an axis's own colour taken from the visualization style.
namespace _3S.ElreVia.VisualElem
{
    public interface IAxisSettings4 : IAxisSettings3
    {
        INamedStyleColor AxisStyleColor { get; set; }
    }
}
