// Stand-in for the host platform: a task of an application and the POUs it calls.
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.TaskConfig;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{98A2708A-9B18-4F31-82ED-A1465B24FA2D}")]
    public class TaskObject : PlainObject, ITaskObject6, ILanguageModelProviderWithDependencies, IFindReplace
    {
        private long _nLastPouId;

        public int Priority { get; set; }

        public string TaskGroup { get; set; }

        /// <summary>The names of the POUs the task calls.</summary>
        public IEnumerable<string> Pous => POUs.Select(p => p.Name);

        public override object Clone()
        {
            var clone = (TaskObject)base.Clone();
            clone.POUs = new PouObjectList();
            clone.POUs.AddRange(POUs.Select(p => new TaskPouObject { Name = p.Name, Id = p.Id, Comment = p.Comment }));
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

        /// <summary>A new call of the POU with the next id of the task; the caller adds it to POUs.</summary>
        public IPouObject CreatePOU(string stPouName) => new TaskPouObject { Name = stPouName, Id = ++_nLastPouId };

        public Guid EventPOUGuid => Guid.Empty;

        public string Event { get; set; }

        public string ExternalEvent { get; set; }

        /// <summary>The stand-in's tasks take no parameters of their kinds.</summary>
        public IParamInstanceList CustomParameters => null;

        public IParamInstanceList EventParameters => null;

        public IParamInstanceList IntervalParameters => null;

        public IParamInstanceList ExternalEventParameters => null;

        public IParamInstanceList FreewheelingParameters => null;

        public bool Implicit { get; set; }

        public bool WithinSPSTimeSlicing { get; set; }

        public int Core { get; set; }

        public Guid TaskGuid => MetaObject?.ObjectGuid ?? Guid.Empty;

        public string ParentSynchronTask { get; set; }

        public bool AllowEmpty { get; set; } = true;

        /// <summary>A task's language model names no other object.</summary>
        public Guid[] ObjectsToUpdate => new Guid[0];

        /// <summary>One block a POU call: its name, at the call's index.</summary>
        public SearchableTextBlock[] GetSearchableTextBlocks() => POUs.Select((p, i) => new SearchableTextBlock(p.Name, i)).ToArray();

        public void Replace(long nPosition, int nLength, string stReplacement)
        {
            IPouObject pou = POUs[(int)nPosition];
            pou.Name = pou.Name.Remove(0, Math.Min(nLength, pou.Name.Length)).Insert(0, stReplacement);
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
