using _3S.ElreVia.Core.Components;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    /// <summary>
    /// Enumeration of the task types that can be addd to a CT controller 
    /// </summary>
    [TypeGuid("{A4747E8F-90BD-4937-823D-7F985F8E591E}")]
    public enum CTKindOfTask
    {
        /// <summary>
        /// Values are numbered from zero in this order, so inserting a member shifts every value
        /// after it.
        /// </summary>
        Initial =0,
        Background,
        Clock,
        Position,
        Event,
        // Task kinds that device descriptions also name (016's editor, generator and cache allocator).
        Cyclic,
        PRIO,
        class1,
        class2,
        // The name 047's wizards use for the clock task.
        ClockTask = Clock
    }
}
