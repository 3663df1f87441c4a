// Stand-in for the host platform: a task of a task configuration.
using System;
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.TaskConfig
{
    public interface ITaskObject : IObject
    {
        /// <summary>The POU calls of the task, in the order the task calls them.</summary>
        IPouObjectList POUs { get; }

        string Name { get; }

        KindOfTask KindOf { get; set; }

        /// <summary>The interval of a cyclic task, in IntervalUnit.</summary>
        string Interval { get; set; }

        string IntervalUnit { get; set; }

        string Priority { get; set; }

        IWatchdog Watchdog { get; }

        /// <summary>A new call of the POU of that name (not yet in POUs).</summary>
        IPouObject CreatePOU(string stPouName);

        /// <summary>The POU an event task calls on its event (Guid.Empty: none).</summary>
        Guid EventPOUGuid { get; }

        string Event { get; set; }

        string ExternalEvent { get; set; }

        IParamInstanceList CustomParameters { get; }

        IParamInstanceList EventParameters { get; }

        IParamInstanceList IntervalParameters { get; }

        IParamInstanceList ExternalEventParameters { get; }

        IParamInstanceList FreewheelingParameters { get; }
    }
}
