/*
 * Describes a task from a PLCopen XML import: a read-only type, plus a settable name, ID and kind,
 * and a priority, interval and interval unit kept as strings.
 */
using System;
using _3S.ElreVia.TaskConfig;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    public interface IPLCopenXMLImportedTask
    {
        TaskType Type { get; }

        string Name { get; set; }

        Guid ID { get; set; }

        string Interval { get; set; }

        string IntervalUnit { get; set; }

        string Priority { get; set; }

        KindOfTask KindOf { get; set; }
    }
}
