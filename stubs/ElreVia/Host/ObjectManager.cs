// Stand-in for the host platform: the object manager: holds projects and their objects in memory.
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{E5C83FB2-0210-48FF-B17C-C38548E9AD3D}")]
    [SystemInterface("_3S.ElreVia.Core.Objects.IObjectManager")]
    public class ObjectManager : IObjectManager22
    {
    }
}
