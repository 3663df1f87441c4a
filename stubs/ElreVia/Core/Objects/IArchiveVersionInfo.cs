// Stand-in for the host platform: what an archive being written tells its objects: the versions it is written for.
using System;

namespace _3S.ElreVia.Core.Objects
{
    public interface IArchiveVersionInfo
    {
        /// <summary>The storage version the archive is written in for objects of the type; null where it names none.</summary>
        Version GetObjectVersion(Type type);
    }
}
