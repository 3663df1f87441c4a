// Stand-in for the host platform: an object known by a name and a guid.
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface INameGuidObject
    {
        string Name { get; set; }

        Guid Guid { get; set; }
    }
}
