// Stand-in for the host platform: an axis system that also maps values to pixels.
using System.Drawing;

namespace _3S.ElreVia._PlotLib
{
    public interface AxisSystemInterface2 : AxisSystemInterface
    {
        PointF VirtualToReal(PointF virt, PlotLib plot);
    }
}
