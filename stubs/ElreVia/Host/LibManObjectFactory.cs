// Stand-in for the host platform: the factory of the host's library manager object.
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.LibManObject;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{4C1E8A37-6B92-4D05-9F3A-2E7D1C8B5A64}")]
    public class LibManObjectFactory : ILibManObjectFactory
    {
        public IObject Create() => new LibManObject();
    }
}
