// Stand-in for the host platform: a type of the visualization that the visual elements use.
using System;

namespace _3S.ElreVia.Core.Objects
{
    public interface IArchiveVersionInfo
    {
    }
}
