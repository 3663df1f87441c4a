// Stand-in for the host platform: which axis of a trace diagram a setting belongs to.
namespace _3S.ElreVia.VisualElem
{
    public enum EAxis
    {
        TimeAxis,
        YAxis,
        AdditionalYAxis
    }
}
