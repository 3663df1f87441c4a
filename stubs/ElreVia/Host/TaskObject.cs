// Stand-in for the host platform: a task of an application and the POUs it calls.
using System.Collections.Generic;
using _3S.ElreVia.Core.Components;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{7D6C5B4A-3928-4F71-A09E-8D7C6B5A4938}")]
    public class TaskObject : PlainObject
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
    }
}
