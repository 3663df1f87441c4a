// Stand-in for the host platform: what the host's own plain objects (device, application, …)
// share: the object manager's view of them.
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.Host
{
    public abstract class PlainObject : IObject
    {
        public IMetaObject MetaObject { get; set; }
    }
}
