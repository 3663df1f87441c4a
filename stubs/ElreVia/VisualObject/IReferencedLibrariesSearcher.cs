// Stand-in for the host platform: finds the library projects an application and the global scope reference.
using System;
using _3S.ElreVia.Core;

namespace _3S.ElreVia.VisualObject
{
    public interface IReferencedLibrariesSearcher
    {
        void Initialize(int iProjectHandle, Guid gdApp);

        IProject[] AllLibraryProjects { get; }
    }
}
