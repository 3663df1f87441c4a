using _3S.ElreVia.TaskConfig;
using System.Collections.Generic;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    /// <summary>
    /// Encapsulates CT specific task information
    /// </summary>
    public interface ICTTaskDefinition
    {
        /// <summary>
        /// Carries the platform task kind together with the CT-specific kind; implementations are
        /// expected to keep the two consistent.
        /// </summary>
        KindOfTask KindOfTask { get; set; }

        CTKindOfTask CTKindOfTask { get; set; }

        ICTTaskIntervalDefinition IntervalDefinition { get; set; }

        string InternalName { get; set; }
        string DefaultName { get; set; }
        string Description { get; set; }

        /// <summary>
        /// Upper limit on how many POUs may be attached to a task of this kind.
        /// </summary>
        int MaximumNumberOfPous { get; set; }
        /// <summary>
        /// Held as text, as read from the description, and parsed by users of the definition.
        /// </summary>
        string Priority { get; set; }

        /// <summary>
        /// The memory area name that is required
        /// </summary>
        string MemoryAreaName { get; set; }

        /// <summary>
        /// The suggested name of the task to be added to the target settings.
        /// </summary>
        string DefaultMemoryAreaName { get; set; }

        /// <summary>
        /// A list of position intervals that the device supports (currently this only
        /// applies to Event tasks
        /// </summary>
        List<string> PositionIntervalList { get; set; }
    }

    /// <summary>
    /// Encapsulates values used to calculate the allowable intervals of 
    /// Clock or position tasks.
    /// </summary>
    public interface ICTTaskIntervalDefinition
    {
        /// <summary>
        /// Minimum allowable interval (1ms if left blank)
        /// </summary>
        string Minimum { get; set; }

        /// <summary>
        /// Maximum allowable interval (1s if left blank)
        /// </summary>
        string Maximum { get; set; }

        /// <summary>
        /// Default interval (1000 if left blank)
        /// </summary>
        string Default { get; set; }

        /// <summary>
        /// The resolution of the interval.
        /// For instance, a unit of 50 should be set for a resolution of 50ms.
        /// </summary>
        string Resolution { get; set; }
    }
}
