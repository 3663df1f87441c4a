// Stand-in for the host platform: an object of a project (its project handle and guid), as the visualization's variable
// counts are kept by.
using System;

namespace _3S.ElreVia.VisualObject
{
    public interface IObjectInfo
    {
        int ProjectHandle { get; }

        Guid ObjectGuid { get; }
    }
}
