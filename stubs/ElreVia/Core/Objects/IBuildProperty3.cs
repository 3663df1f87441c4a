// Stand-in for the host platform: a build property of an object.
using System;

namespace _3S.ElreVia.Core.Objects
{
    public interface IBuildProperty3
    {
        bool ExcludeFromBuildLocal { get; }
    }
}
