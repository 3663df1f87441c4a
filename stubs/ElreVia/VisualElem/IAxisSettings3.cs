// Stand-in for the host platform: an axis's grid colour and font taken from the visualization style.
namespace _3S.ElreVia.VisualElem
{
    public interface IAxisSettings3 : IAxisSettings2
    {
        INamedStyleColor GridStyleColor { get; set; }

        INamedFontDescription StyleFont { get; set; }
    }
}
