// Stand-in for the host platform: a task of an application and the POUs it calls.
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.TaskConfig;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{7D6C5B4A-3928-4F71-A09E-8D7C6B5A4938}")]
    public class TaskObject : PlainObject, ITaskObject6
    {
        public int Priority { get; set; }

        public string TaskGroup { get; set; }

        /// <summary>The names of the POUs the task calls.</summary>
        public IEnumerable<string> Pous => POUs.Select(p => p.Name);

        public override object Clone()
        {
            var clone = (TaskObject)base.Clone();
            clone.POUs = new PouObjectList();
            clone.POUs.AddRange(POUs.Select(p => new PouCall(p.Name) { Comment = p.Comment }));
            clone.Watchdog = new TaskWatchdog { Enabled = Watchdog.Enabled, Time = Watchdog.Time, TimeUnit = Watchdog.TimeUnit, Sensitivity = Watchdog.Sensitivity };
            return clone;
        }

        public KindOfTask KindOf { get; set; }

        public string Name => MetaObject?.Name;

        /// <summary>The POU calls, in the order the task calls them.</summary>
        public PouObjectList POUs { get; private set; } = new PouObjectList();

        IPouObjectList ITaskObject.POUs => POUs;

        public string Interval { get; set; }

        public string IntervalUnit { get; set; }

        string ITaskObject.Priority
        {
            get => Priority.ToString();
            set => Priority = int.Parse(value);
        }

        public IWatchdog Watchdog { get; private set; } = new TaskWatchdog();

        public IPouObject CreatePOU(string stPouName) => new PouCall(stPouName);

        private sealed class PouCall : IPouObject
        {
            public PouCall(string stName)
            {
                Name = stName;
            }

            public string Name { get; }

            public string Comment { get; set; }
        }

        private sealed class TaskWatchdog : IWatchdog
        {
            public bool Enabled { get; set; }

            public string Time { get; set; }

            public string TimeUnit { get; set; }

            public string Sensitivity { get; set; }
        }
    }
}
