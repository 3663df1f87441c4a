// Stand-in for the host platform: an axis system of a plot.
using System.Drawing;

namespace _3S.ElreVia._PlotLib
{
    public interface AxisSystemInterface
    {
        AxisSystemConfigClass GetProperties();

        void EditProperties(AxisSystemConfigClass config);

        /// <summary>A pixel of the plot as a value pair of the axes.</summary>
        PointF RealToVirtual(PointF real, PlotLib plot);
    }
}
