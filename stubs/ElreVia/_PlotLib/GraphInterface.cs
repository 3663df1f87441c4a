// Stand-in for the host platform: a graph of a plot.
namespace _3S.ElreVia._PlotLib
{
    public interface GraphInterface
    {
        AxisSystemInterface GetAxisSystem();
    }
}
