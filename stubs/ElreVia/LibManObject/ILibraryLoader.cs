// Stand-in for the host platform: the library loader: the libraries that a project's library managers reference.
using System;
using _3S.ElreVia.Core.TargetSettings;

namespace _3S.ElreVia.LibManObject
{
    public interface ILibraryLoader
    {
        string[] GetReferencedLibraries(int nProjectHandle, Guid applicationGuid, ITargetSettings targetSettings, string stRequiringLibrary, bool bRecursive, bool bWithPlaceholders);
    }
}
