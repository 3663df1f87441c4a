// Stand-in for the host platform: a type of the visualization that the visual elements use.
using System;

namespace _3S.ElreVia.IECTextEditor
{
    public enum EditorPosition
    {
        AdditionalRuntimeBufferForNMilliseconds,
        DescriptionAvailable,
        DescriptionText,
        DisplayMode,
        FixedLength,
        FixedSpacing,
        GridColor,
        IntervalTaskPriority,
        IntervalValueAndUnit,
        Length,
        MaxNumberOfVariables,
        Maximum,
        MaximumButton,
        Minimum,
        MinimumButton,
        Task,
        TickMarkDistance,
        TickMarkSubdivisions,
        TickMarks,
        TrendStorageLimitNumberOfRecords,
        TrendStorageLimitStorageSize,
        TrendStorageStoreEveryNMilliseconds,
        Undefined,
    }
}
