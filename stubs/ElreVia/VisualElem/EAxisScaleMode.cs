// Stand-in for the host platform: how a trace axis is scaled: from all recorded values, between fixed limits, or over
// a window of fixed length that follows the values.
namespace _3S.ElreVia.VisualElem
{
    public enum EAxisScaleMode
    {
        SlidingHistory,
        FixedLimits,
        SlidingWindow
    }
}
