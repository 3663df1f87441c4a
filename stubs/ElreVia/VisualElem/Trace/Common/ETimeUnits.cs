// Stand-in for the host platform: the unit of a recording interval.
namespace _3S.ElreVia.VisualElem.Trace.Common
{
    public enum ETimeUnits
    {
        Microsecond,
        Millisecond,
        Second,
        Minute,
        Hour,
        Day
    }
}
