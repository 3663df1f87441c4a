// Stand-in for the host platform: the installed libraries.

namespace _3S.ElreVia.LibManObject
{
    public interface IManagedLibraryManager
    {
        IManagedLibraryRepository[] GetAllRepositories();

        /// <summary>The installed library of the name; null when none is installed.</summary>
        IManagedLibrary FindLibrary(string stName);

        /// <summary>The installed library of the name; else null, and why.</summary>
        IManagedLibrary FindLibrary(string stName, out string stReason);

        /// <summary>Every installed library (with each version, where bAllVersions).</summary>
        IManagedLibrary[] GetAllLibraries(bool bAllVersions);
    }
}
