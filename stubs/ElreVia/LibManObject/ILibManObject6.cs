// Stand-in for the host platform: a library manager with the hierarchy of its libraries.
using System;
using System.Collections.Generic;

namespace _3S.ElreVia.LibManObject
{
    public interface ILibManObject6 : ILibManObject
    {
        IEnumerable<ILibManNode> GetLibraryHierarchy();

        ILibManItem Find(Guid id);
    }
}
