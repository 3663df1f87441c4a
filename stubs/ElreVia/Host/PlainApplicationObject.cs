// Stand-in for the host platform: a plain application object of the project tree (below a device).
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{BC692099-2139-4D86-BA9D-658368B30764}")]
    public class PlainApplicationObject : GenericObject2, IObject
    {
        public IMetaObject MetaObject { get; set; }
    }
}
