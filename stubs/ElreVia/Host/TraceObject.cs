// Stand-in for the host platform: a trace of an application (its configuration is not kept here: name and place only).
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.TraceObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{8C2D4E6F-1A3B-4C5D-9E7F-2B4D6F8A0C13}")]
    public class TraceObject : PlainObject, ITraceObject
    {
        public override object Clone()
        {
            var clone = (TraceObject)base.Clone();
            clone.MetaObject = null;
            return clone;
        }
    }
}
