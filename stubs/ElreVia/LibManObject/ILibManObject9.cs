// Stand-in for the host platform: a library manager with the compact hierarchy of its libraries (each library once).
using System.Collections.Generic;

namespace _3S.ElreVia.LibManObject
{
    public interface ILibManObject9 : ILibManObject6
    {
        IEnumerable<ILibManNode> GetLibraryHierarchyCompact();
    }
}
