// Stand-in for the host platform: a task of an application and the POUs it calls.
using System.Collections;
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

        public List<string> Pous { get; private set; } = new List<string>();

        public override object Clone()
        {
            var clone = (TaskObject)base.Clone();
            clone.Pous = new List<string>(Pous);
            return clone;
        }

        public KindOfTask KindOf { get; set; }

        public string Name => MetaObject?.Name;

        /// <summary>The POU calls (read only: the task configuration edits Pous).</summary>
        public IList POUs => Pous.Select(p => (IPouObject)new PouCall(p)).ToList();

        private sealed class PouCall : IPouObject
        {
            public PouCall(string stName)
            {
                Name = stName;
            }

            public string Name { get; }
        }
    }
}
